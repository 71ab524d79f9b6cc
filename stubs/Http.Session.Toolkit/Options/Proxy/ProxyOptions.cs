// Stand-in for the Http.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace Http.Session.Toolkit.Options.Proxy
{
    /// <summary>
    /// The proxy an HTTP session sends its requests through.
    /// </summary>
    public sealed class ProxyOptions
    {
        /// <param name="credentials">Null when the proxy needs no authentication.</param>
        public ProxyOptions(ProxyProtocol protocol, string host, int port, ProxyCredentials credentials)
        {
            Protocol = protocol;
            Host = host;
            Port = port;
            Credentials = credentials;
        }

        public ProxyProtocol Protocol { get; }

        public string Host { get; }

        public int Port { get; }

        public ProxyCredentials Credentials { get; }
    }
}
