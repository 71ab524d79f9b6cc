/*
 * Starts a second-version email sign-in for the login and returns the sign-in token from the
 * reply. Any error reply is passed to the parser and then reported as SignInFailed with a generic
 * message.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V2.Stages
{
    internal sealed class SignInStage
    {
        public async Task<string> RequestAsync(AuthenticationContext context)
        {
            var d = context.AuthorizationData;
            // Only the login and the "email" method are sent; this step carries no password.
            var data = new SignInData(d.Game.Lang, d.Credentials.Login, "email");
            var result = await context.FourGameClients.AuthV2.SignInSendAsync(data, context.CancellationToken);

            if (result.IsSuccess)
            {
                return result.Content.Data.SignInToken;
            }

            FourGameErrorResponseParser.Parse<FourGameErrorResponse>(result.RawContent, "Sign In");

            throw new ExceptionApp(AuthorizationExceptionErrorCode.SignInFailed, "Failed to start sign-in.");
        }
    }
}
