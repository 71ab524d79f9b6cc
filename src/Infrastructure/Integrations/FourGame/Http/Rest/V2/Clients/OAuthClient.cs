/*
 * Builds and sends the OAuth authorize call of the V2 web flow: the fields of an
 * OAuthAuthorizeData become the query pairs of the authorize URI from
 * WebBffEndpoints.OAuthAuthorize, and the request goes out as a GET with no body and no extra
 * headers through the HttpSession the client was built with.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints;
using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients
{
    /// <summary>
    /// OAuth authorize on the web BFF; the code comes back in the redirect's Location, which the
    /// HTTP session does not follow.
    /// </summary>
    internal sealed class OAuthClient
    {
        private readonly HttpSession _httpSession;

        public OAuthClient(HttpSession httpSession)
        {
            _httpSession = httpSession;
        }

        /// <summary>
        /// Query names follow the wire format (redirect_uri, client_id, response_type), not the
        /// property names; the bool is written by hand as lowercase "true"/"false", because
        /// bool.ToString would give "True" or "False".
        /// </summary>
        public Task<RestResponse<object>> AuthorizeSendAsync(OAuthAuthorizeData data, CancellationToken cancellationToken)
        {
            return RestRequestSender.SendAsync<object>(
                _httpSession,
                HttpMethod.Get,
                WebBffEndpoints.OAuthAuthorize(data.Lang,
                [
                    ("redirect_uri", data.RedirectUri),
                    ("scope", data.Scope),
                    ("client_id", data.ClientId),
                    ("response_type", data.ResponseType),
                    ("state", data.State),
                    ("notMyComputer", data.NotMyComputer ? "true" : "false")
                ]),
                null,
                [],
                cancellationToken);
        }
    }
}
