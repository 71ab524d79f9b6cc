using System.Threading.Tasks;
using Authorization.Core.Authentication.Models;

namespace Authorization.Core.Authentication.Contracts
{
    /// <summary>
    /// One sign-in flow: token checks and refresh, the first step, and the step that continues
    /// with a guard code.
    /// </summary>
    internal interface IAuthenticationStrategy
    {
        Task<bool> ValidateAccessTokenAsync(AuthenticationContext context, TokenData tokenData);

        Task<TokenData> RefreshAccessTokenAsync(AuthenticationContext context, TokenData tokenData);

        Task<AuthenticationResult> ExecuteInitialAuthorizationAsync(AuthenticationContext context);

        Task<AuthenticationResult> ExecuteContinuationAuthorizationAsync(AuthenticationContext context);
    }
}
