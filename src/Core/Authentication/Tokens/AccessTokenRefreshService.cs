/*
 * Refreshes an access token on demand and stores the result under the credential login.
 * RefreshAsync opens an AuthenticationContext, resolves the strategy for the data's Version, asks
 * it to refresh the given tokens and disposes the context in all cases. Unlike AuthenticationCore,
 * a failed refresh does not fall back to a full authorization; it throws.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Core.Authentication.Factories;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Authentication.Resolvers;
using Authorization.Core.Authentication.Tokens;
using Authorization.Core.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;

namespace Authorization.Core.Authentication.Tokens
{
    internal sealed class AccessTokenRefreshService
    {
        private readonly TokenManager _tokenManager;
        private readonly AuthenticationSessionFactory _sessionFactory;
        private readonly AuthenticationStrategyResolver _strategyResolver;

        public AccessTokenRefreshService()
        {
            _tokenManager = new TokenManager();
            _sessionFactory = new AuthenticationSessionFactory();
            _strategyResolver = new AuthenticationStrategyResolver();
        }

        /// <summary>
        /// The caller supplies tokenData; no stored record is read and no refresh-token presence
        /// check is made, so the strategy receives whatever the caller passes.
        /// </summary>
        public async Task<TokenData> RefreshAsync(
            AuthorizationData authorizationData,
            TokenData tokenData,
            CancellationToken cancellationToken)
        {
            AuthenticationContext context =
                await _sessionFactory.CreateAsync(
                    authorizationData,
                    cancellationToken);

            try
            {
                Contracts.IAuthenticationStrategy strategy =
                    _strategyResolver.Resolve(authorizationData.Version);

                // A null result from the strategy becomes an ExceptionApp with TokenRefreshFailed,
                // so callers either get non-null tokens or an exception.
                TokenData refreshedTokenData =
                    await strategy.RefreshAccessTokenAsync(context, tokenData) ??
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.TokenRefreshFailed,
                        "Unable to refresh the access token.");

                // The new tokens are saved before they are returned, so a later AuthenticationCore
                // run for the same login reads the refreshed record.
                _tokenManager.Save(
                    authorizationData.Credentials.Login,
                    refreshedTokenData);

                return refreshedTokenData;
            }
            finally
            {
                if (context != null)
                {
                    await context.DisposeAsync();
                }
            }
        }
    }
}
