/*
 * Sends the two e-mail sign-in steps to the web BFF: SignInSendAsync starts a sign-in for a
 * contact, and SignInConfirmSendAsync confirms it with the code. Neither step sends device
 * headers. Both go through the shared session, so cookies from the first step go out with the
 * second.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Auth;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints;
using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients
{
    /// <summary>
    /// E-mail sign-in on the web BFF; a confirmed sign-in leaves its session cookie in the HTTP
    /// session.
    /// </summary>
    internal sealed class AuthClient
    {
        private readonly HttpSession _httpSession;

        public AuthClient(HttpSession httpSession)
        {
            _httpSession = httpSession;
        }

        public Task<RestResponse<SignInResponse>> SignInSendAsync(SignInData data, CancellationToken cancellationToken)
        {
            // The empty header list means only the session's own headers and cookies go with this
            // request.
            return RestRequestSender.SendAsync<SignInResponse>(
                _httpSession,
                HttpMethod.Post,
                WebBffEndpoints.Api(data.Lang, "auth", "signin"),
                RestRequestSender.Json(new { contact = data.Contact, contactType = data.ContactType }),
                [],
                cancellationToken);
        }

        public Task<RestResponse<object>> SignInConfirmSendAsync(SignInConfirmData data, CancellationToken cancellationToken)
        {
            // The answer is typed object, so a non-empty successful body deserializes into a
            // JsonElement boxed as object. Callers are left with the status, RawContent and
            // Location.
            return RestRequestSender.SendAsync<object>(
                _httpSession,
                HttpMethod.Post,
                WebBffEndpoints.Api(data.Lang, "auth", "signin", "confirm"),
                RestRequestSender.Json(new { signinToken = data.SignInToken, code = data.Code, clientId = data.ClientId }),
                [],
                cancellationToken);
        }
    }
}
