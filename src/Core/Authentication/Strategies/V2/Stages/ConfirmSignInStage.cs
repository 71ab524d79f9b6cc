/*
 * Confirms a second-version email sign-in with the guard session id and code. It then checks that
 * the confirmation left an authidp_session cookie for the web endpoint base URI in the shared HTTP
 * session. An error reply and a missing cookie both raise SignInConfirmationFailed, so a normal
 * return means the cookie-based session is in place.
 */
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V2.Stages
{
    internal sealed class ConfirmSignInStage
    {
        public async Task RequestAsync(Models.AuthenticationContext context)
        {
            var authorizationData = context.AuthorizationData;
            var guardData = authorizationData.Guard;

            // The id and code are checked before any request is sent, failing with
            // InvalidOperationException.
            if (string.IsNullOrWhiteSpace(guardData.SessionId))
            {
                throw new System.InvalidOperationException("Guard session ID is required for authentication continuation.");
            }

            if (string.IsNullOrWhiteSpace(guardData.Code))
            {
                throw new System.InvalidOperationException("Guard verification code is required for authentication continuation.");
            }

            var confirmData = new SignInConfirmData(authorizationData.Game.Lang, guardData.SessionId, guardData.Code, "api.4game.com");
            var result = await context.FourGameClients.AuthV2.SignInConfirmSendAsync(confirmData, context.CancellationToken);

            if (!result.IsSuccess)
            {
                // The parser's result is unused; the thrown message is generic and does not carry
                // the server's description.
                FourGameErrorResponseParser.Parse<Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors.FourGameErrorResponse>(result.RawContent, "Sign In Confirm");

                throw new ExceptionApp(AuthorizationExceptionErrorCode.SignInConfirmationFailed, "Failed to confirm sign-in.");
            }

            var cookie = context.FourGameClients.httpSession.Cookies;
            var uri = Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints.WebBffEndpoints.BaseUri(authorizationData.Game.Lang);

            // The cookie value is discarded; only its presence for this language's base URI is
            // required.
            if (!Http.Session.Toolkit.Helpers.HttpCookieHelper.TryGetValue(cookie, uri, "authidp_session", out _))
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.SignInConfirmationFailed,
                    "Sign-in was confirmed, but the authorization session cookie was not received.");
            }
        }
    }
}
