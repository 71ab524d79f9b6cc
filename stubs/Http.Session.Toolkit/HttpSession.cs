// Stand-in for the Http.Session.Toolkit library, which no package registry serves: only the members this program calls.

using Http.Session.Toolkit.Options.Proxy;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Http.Session.Toolkit
{
    /// <summary>
    /// One HTTP client that keeps its cookies across requests, never follows redirects itself and
    /// optionally goes through an HTTP or SOCKS5 proxy.
    /// </summary>
    public sealed class HttpSession : IDisposable
    {
        private readonly HttpClient _client;

        /// <param name="proxy">Null for a direct connection.</param>
        public HttpSession(ProxyOptions proxy)
        {
            Cookies = new CookieContainer();

            SocketsHttpHandler handler = new SocketsHttpHandler
            {
                CookieContainer = Cookies,
                UseCookies = true,
                AllowAutoRedirect = false
            };

            if (proxy != null)
            {
                handler.Proxy = CreateWebProxy(proxy);
                handler.UseProxy = true;
            }
            else
            {
                handler.UseProxy = false;
            }

            _client = new HttpClient(handler, disposeHandler: true);
        }

        /// <summary>
        /// The cookies received so far; they are sent again with every matching request.
        /// </summary>
        public CookieContainer Cookies { get; }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return _client.SendAsync(request, cancellationToken);
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        private static WebProxy CreateWebProxy(ProxyOptions proxy)
        {
            string scheme = proxy.Protocol == ProxyProtocol.Socks5 ? "socks5" : "http";
            WebProxy webProxy = new WebProxy($"{scheme}://{proxy.Host}:{proxy.Port}");

            if (proxy.Credentials != null)
            {
                webProxy.Credentials = new NetworkCredential(proxy.Credentials.Username, proxy.Credentials.Password);
            }

            return webProxy;
        }
    }
}
