/*
 * Obtains tokens for the second-version flow in two ordered steps. First, an OAuth authorize
 * request carries a fresh state value, and its redirect Location must hold a code and the same
 * state. Second, an authorization-code grant trades that code for access and refresh tokens. Each
 * failure point throws an application exception with its own error code, so RequestAsync either
 * returns a populated TokenData or throws.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Generators;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Headers.Data;
using Http.Session.Toolkit.Helpers;
using System;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V2.Stages
{
    internal sealed class OAuthAuthorizationStage
    {
        public async Task<TokenData> RequestAsync(AuthenticationContext context)
        {
            // The code comes only from the redirect of the authorize call, so the exchange is
            // never attempted without it.
            var authorizationCode = await RequestAuthorizationCodeAsync(context);
            var tokenData = await ExchangeAuthorizationCodeAsync(context, authorizationCode);

            return tokenData;
        }

        private static async Task<string> RequestAuthorizationCodeAsync(AuthenticationContext context)
        {
            var d = context.AuthorizationData;
            // A new version 7 UUID per call; the redirect must return this exact value, which ties
            // the reply to this request.
            var state = UuidGenerator.CreateV7();
            // Requests the "code" response type; the offline_access scope is the standard OAuth
            // way to ask for a refresh token along with the access token.
            var data = new OAuthAuthorizeData(d.Game.Lang, "https://launcher.ru.4game.com/silent-auth?redirect=%2Fprofile%2Fmain", "offline_access inn.auth", "api.4game.com", "code", state, false);
            var result = await context.FourGameClients.OAuthV2.AuthorizeSendAsync(data, context.CancellationToken);

            if (!result.IsSuccess)
            {
                var response = FourGameErrorResponseParser.Parse<FourGameErrorResponse>(result.RawContent, "OAuth Authorize");

                throw new ExceptionApp(AuthorizationExceptionErrorCode.OAuthAuthorizationFailed, response.Error.Description);
            }

            // A success without a Location gives nothing to parse, so it is treated as an invalid
            // redirect.
            if (result.Location == null)
            {
                throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidOAuthRedirect, "OAuth authorization response does not contain a redirect location.");
            }

            var (code, responseState) = ParseAuthorizationCode(result.Location);

            // Ordinal comparison means the state must match exactly, including case.
            if (!string.Equals(state, responseState, StringComparison.Ordinal))
            {
                throw new ExceptionApp(AuthorizationExceptionErrorCode.OAuthStateMismatch, "OAuth response state does not match the authorization request state.");
            }

            return code;
        }

        /// <summary>
        /// Both query parameters are required; a redirect that has a code but no state is still
        /// rejected.
        /// </summary>
        private static (string AuthorizationCode, string State) ParseAuthorizationCode(Uri location)
        {
            if (!UriQueryHelper.TryGetValue(location, "code", out var authorizationCode))
            {
                throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidOAuthRedirect, "OAuth redirect does not contain the required 'code' parameter.");
            }

            if (!UriQueryHelper.TryGetValue(location, "state", out var state))
            {
                throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidOAuthRedirect, "OAuth redirect does not contain the required 'state' parameter.");
            }

            return (authorizationCode, state);
        }

        private static async Task<TokenData> ExchangeAuthorizationCodeAsync(AuthenticationContext context, string authorizationCode)
        {
            var d = context.AuthorizationData;
            var data = new AuthorizationCodeGrantData(d.Game.Lang, authorizationCode);
            var request = new RequestHeadersData(d.Device.HardwareId, d.Device.LauncherId, d.Device.ComputerName);
            var result = await context.FourGameClients.ConnectV2.AuthorizationCodeGrantSendAsync(data, request, context.CancellationToken);

            if (result.IsSuccess)
            {
                return new TokenData
                {
                    AccessToken = result.Content.AccessToken,
                    RefreshToken = result.Content.RefreshToken
                };
            }

            // Any failed exchange ends in TokenAcquisitionFailed with the server's description.
            var response = FourGameErrorResponseParser.Parse<FourGameErrorResponse>(result.RawContent, "Authorization Code Grant");

            throw new ExceptionApp(AuthorizationExceptionErrorCode.TokenAcquisitionFailed, response.Error.Description);
        }
    }
}
