/*
 * Runs the first-version login flow against the remote Connect and Guard endpoints. A password
 * grant either returns tokens directly or, when the server demands an email guard code, prints the
 * guard session id and reports that continuation is needed. A later continuation call activates
 * the guard code and then repeats the same password grant, which must now yield tokens. Token
 * introspection and refresh send the device and session headers built from the context's
 * authorization data, and report failure as false or null instead of throwing.
 */
using Authorization.Core.Authentication.Contracts;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Authentication.Strategies.V1.Stages;
using Authorization.Infrastructure.ConsoleResponse;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Headers.Data;
using System;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V1
{
    internal sealed class AuthenticationStrategyV1 : IAuthenticationStrategy
    {
        /// <summary>
        /// The stages have no fields of their own; they are created once per strategy and used by
        /// both the initial and the continuation call.
        /// </summary>
        private readonly PasswordAuthorizationStage _passwordAuthorizationStage;
        private readonly ConfirmGuardStage _confirmGuardStage;

        public AuthenticationStrategyV1()
        {
            _passwordAuthorizationStage = new PasswordAuthorizationStage();
            _confirmGuardStage = new ConfirmGuardStage();
        }

        public async Task<bool> ValidateAccessTokenAsync(AuthenticationContext context, TokenData tokenData)
        {
            var d = context.AuthorizationData;
            var data = new TokenIntrospectData(d.Game.Lang, tokenData.AccessToken, true);
            var request = new RequestHeadersData(d.Device.HardwareId, d.Device.LauncherId, d.Device.ComputerName, d.Session.SessionId, d.Session.SessionToken);
            var result = await context.FourGameClients.ConnectV1.TokenIntrospectSendAsync(data, request, context.CancellationToken);

            if (result.IsSuccess)
            {
                return true;
            }

            // The parser's return value is ignored, so any recognised error body still ends in
            // false; only an exception raised by the parser itself escapes.
            FourGameErrorResponseParser.Parse<Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors.FourGameErrorResponse>(result.RawContent, "TokenIntrospect");

            return false;
        }

        public async Task<TokenData> RefreshAccessTokenAsync(AuthenticationContext context, TokenData tokenData)
        {
            var d = context.AuthorizationData;
            var data = new TokenRefreshData(d.Game.Lang, tokenData.RefreshToken);
            var request = new RequestHeadersData(d.Device.HardwareId, d.Device.LauncherId, d.Device.ComputerName, d.Session.SessionId, d.Session.SessionToken);
            var result = await context.FourGameClients.ConnectV1.TokenRefreshSendAsync(data, request, context.CancellationToken);

            if (!result.IsSuccess)
            {
                FourGameErrorResponseParser.Parse<Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors.FourGameErrorResponse>(result.RawContent, "TokenRefresh");

                // Null tells the caller that the refresh failed; the tokenData passed in is left
                // unchanged.
                return null;
            }

            return new TokenData
            {
                AccessToken = result.Content.AccessToken,
                RefreshToken = result.Content.RefreshToken
            };
        }

        public async Task<AuthenticationResult> ExecuteInitialAuthorizationAsync(AuthenticationContext context)
        {
            var (tokenData, guardSessionId) = await _passwordAuthorizationStage.RequestAsync(context);

            if (tokenData != null)
            {
                return AuthenticationResult.Completed(tokenData);
            }

            // Null tokens mean the server asked for a guard code. The continuation stage later
            // requires this session id in Guard.SessionId, together with the user's code.
            ConsoleResponseWriter.Code(guardSessionId, "login");

            return AuthenticationResult.ContinuationRequired();
        }

        public async Task<AuthenticationResult> ExecuteContinuationAuthorizationAsync(AuthenticationContext context)
        {
            // Guard activation must come first, and it throws on every failure, so the second
            // password grant only runs after the server has accepted the code.
            await _confirmGuardStage.RequestAsync(context);

            var (tokenData, _) = await _passwordAuthorizationStage.RequestAsync(context);

            if (tokenData == null)
            {
                // A second guard demand after a successful activation is treated as a broken flow,
                // not as the start of another round.
                throw new InvalidOperationException("Authorization did not return tokens after guard confirmation.");
            }

            return AuthenticationResult.Completed(tokenData);
        }
    }
}
