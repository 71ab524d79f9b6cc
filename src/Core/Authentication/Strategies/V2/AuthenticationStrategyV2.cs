/*
 * Runs the second-version login flow. The initial step starts an email sign-in for the login,
 * prints the returned sign-in token, and always reports that continuation is needed. The
 * continuation step confirms the emailed code, which must leave an authorization session cookie in
 * the shared HTTP session, and then runs an OAuth authorization-code exchange to obtain tokens.
 * Introspection and refresh mirror the first version but send only device headers, without a
 * session id or session token.
 */
using Authorization.Core.Authentication.Contracts;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Authentication.Strategies.V2.Stages;
using Authorization.Infrastructure.ConsoleResponse;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Headers.Data;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V2
{
    internal sealed class AuthenticationStrategyV2 : IAuthenticationStrategy
    {
        /// <summary>
        /// Created once per strategy and reused; the shown stages keep no fields, so calls do not
        /// share state through them.
        /// </summary>
        private readonly SignInStage _signInStage;
        private readonly ConfirmSignInStage _confirmSignInStage;
        private readonly OAuthAuthorizationStage _oAuthAuthorizationStage;

        public AuthenticationStrategyV2()
        {
            _signInStage = new SignInStage();
            _confirmSignInStage = new ConfirmSignInStage();
            _oAuthAuthorizationStage = new OAuthAuthorizationStage();
        }

        public async Task<bool> ValidateAccessTokenAsync(AuthenticationContext context, TokenData tokenData)
        {
            var d = context.AuthorizationData;
            var data = new TokenIntrospectData(d.Game.Lang, tokenData.AccessToken, true);
            var request = new RequestHeadersData(d.Device.HardwareId, d.Device.LauncherId, d.Device.ComputerName);
            var result = await context.FourGameClients.ConnectV2.TokenIntrospectSendAsync(data, request, context.CancellationToken);

            if (result.IsSuccess)
            {
                return true;
            }

            // The parsed error is ignored, so a recognised error still yields false; only a parser
            // exception escapes.
            FourGameErrorResponseParser.Parse<Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors.FourGameErrorResponse>(result.RawContent, "TokenIntrospect");

            return false;
        }

        public async Task<TokenData> RefreshAccessTokenAsync(AuthenticationContext context, TokenData tokenData)
        {
            var d = context.AuthorizationData;
            var data = new TokenRefreshData(d.Game.Lang, tokenData.RefreshToken);
            var request = new RequestHeadersData(d.Device.HardwareId, d.Device.LauncherId, d.Device.ComputerName);
            var result = await context.FourGameClients.ConnectV2.TokenRefreshSendAsync(data, request, context.CancellationToken);

            if (!result.IsSuccess)
            {
                FourGameErrorResponseParser.Parse<Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors.FourGameErrorResponse>(result.RawContent, "TokenRefresh");

                // Null tells the caller that the refresh failed.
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
            var signInToken = await _signInStage.RequestAsync(context);

            // Unlike the first version, there is no path that returns tokens here; sign-in always
            // needs the emailed code.
            ConsoleResponseWriter.Code(signInToken, "login");

            return AuthenticationResult.ContinuationRequired();
        }

        public async Task<AuthenticationResult> ExecuteContinuationAuthorizationAsync(AuthenticationContext context)
        {
            // Confirmation runs first and checks that the session cookie exists before the OAuth
            // stage starts. Each stage throws on failure, so tokenData is never null here.
            await _confirmSignInStage.RequestAsync(context);

            var tokenData = await _oAuthAuthorizationStage.RequestAsync(context);

            return AuthenticationResult.Completed(tokenData);
        }
    }
}
