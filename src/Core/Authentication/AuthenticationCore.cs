/*
 * Runs one authentication attempt for an AuthorizationData and returns an AuthenticationResult,
 * storing any completed tokens through TokenManager under the credential login. ExecuteAsync opens
 * an AuthenticationContext, picks a strategy by the data's Version, and then picks a flow by the
 * guard method: the initial flow for Unknown or AddTrustedComputer, and the continuation flow for
 * Login. The initial flow reuses stored tokens where it can, falls back to a refresh, and then
 * falls back to a full authorization. Each path disposes the context before returning or throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Core.Authentication.Factories;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Authentication.Resolvers;
using Authorization.Core.Authentication.Tokens;
using Authorization.Core.Guards;
using Authorization.Core.Models;

namespace Authorization.Core.Authentication
{
    internal sealed class AuthenticationCore
    {
        /// <summary>
        /// Each instance builds its own token manager, resolver and session factory; stored tokens
        /// are read and written by login through _tokenManager.
        /// </summary>
        private readonly TokenManager _tokenManager;
        private readonly AuthenticationStrategyResolver _strategyResolver;
        private readonly AuthenticationSessionFactory _sessionFactory;

        public AuthenticationCore()
        {
            _tokenManager = new TokenManager();
            _strategyResolver = new AuthenticationStrategyResolver();
            _sessionFactory = new AuthenticationSessionFactory();
        }

        /// <summary>
        /// The context is created before the try block, so if CreateAsync throws there is nothing
        /// to dispose. Everything after it, including the throw for an unsupported guard method,
        /// runs inside the try, so the context is always released.
        /// </summary>
        public async Task<AuthenticationResult> ExecuteAsync(
            AuthorizationData authorizationData,
            CancellationToken cancellationToken)
        {
            AuthenticationContext context =
                await _sessionFactory.CreateAsync(authorizationData, cancellationToken);

            try
            {
                // The strategy is resolved once per call and is handed to whichever flow runs, so
                // all requests in one attempt use the same protocol version.
                Contracts.IAuthenticationStrategy strategy =
                    _strategyResolver.Resolve(authorizationData.Version);

                // Any guard method other than Unknown, AddTrustedComputer or Login lands in the
                // discard arm and throws InvalidOperationException.
                return authorizationData.Guard.Method switch
                {
                    GuardMethod.Unknown or GuardMethod.AddTrustedComputer =>
                        await ExecuteInitialFlowAsync(context, strategy),
                    GuardMethod.Login =>
                        await ExecuteContinuationFlowAsync(context, strategy),
                    _ =>
                        throw new InvalidOperationException(
                            $"Guard method '{authorizationData.Guard.Method}' " +
                            "cannot be processed by AuthenticationCore.")
                };
            }
            finally
            {
                if (context != null)
                {
                    await context.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Checks stored tokens from cheapest to most expensive. With no stored record or no access
        /// token, it runs a full authorization. If the token fails the local validity check, it
        /// tries a refresh. If it passes, the server is asked to confirm it. For example, a record
        /// with a locally expired access token and a refresh token goes straight to
        /// RefreshOrAuthorizeAsync without the server check.
        /// </summary>
        private async Task<AuthenticationResult> ExecuteInitialFlowAsync(
            AuthenticationContext context,
            Contracts.IAuthenticationStrategy strategy)
        {
            TokenData? tokenData =
                _tokenManager.Read(context.AuthorizationData.Credentials.Login);

            if (tokenData == null)
            {
                return await ExecuteInitialAuthorizationAsync(context, strategy);
            }

            if (!_tokenManager.HasAccessToken(tokenData))
            {
                return await ExecuteInitialAuthorizationAsync(context, strategy);
            }

            if (!_tokenManager.IsAccessTokenValid(tokenData))
            {
                return await RefreshOrAuthorizeAsync(context, strategy, tokenData);
            }

            // Passing the local check is not trusted on its own; the strategy confirms the token
            // with the server before it is reused.
            bool isStillValid =
                await strategy.ValidateAccessTokenAsync(context, tokenData);

            if (isStillValid)
            {
                // The stored tokens are returned as they are and are not saved again, since they
                // came from storage unchanged.
                return AuthenticationResult.Completed(tokenData);
            }

            return await RefreshOrAuthorizeAsync(context, strategy, tokenData);
        }

        /// <summary>
        /// A refresh is tried only when the record holds a refresh token. A refresh that returns
        /// null is treated like a missing refresh token, and both fall through to a full initial
        /// authorization.
        /// </summary>
        private async Task<AuthenticationResult> RefreshOrAuthorizeAsync(
            AuthenticationContext context,
            Contracts.IAuthenticationStrategy strategy,
            TokenData tokenData)
        {
            if (_tokenManager.HasRefreshToken(tokenData))
            {
                TokenData? refreshedTokenData =
                    await strategy.RefreshAccessTokenAsync(context, tokenData);

                if (refreshedTokenData != null)
                {
                    // Refreshed tokens replace the stored record so the next call starts from
                    // them.
                    _tokenManager.Save(
                        context.AuthorizationData.Credentials.Login,
                        refreshedTokenData);

                    return AuthenticationResult.Completed(refreshedTokenData);
                }
            }

            return await ExecuteInitialAuthorizationAsync(context, strategy);
        }

        private async Task<AuthenticationResult> ExecuteInitialAuthorizationAsync(
            AuthenticationContext context,
            Contracts.IAuthenticationStrategy strategy)
        {
            AuthenticationResult result =
                await strategy.ExecuteInitialAuthorizationAsync(context);

            // Only a Completed result is stored. Any other result type is returned unsaved, so a
            // half-finished attempt never overwrites good stored tokens. Completed results are
            // assumed to carry TokenData, hence the null-forgiving operator.
            if (result.Type == AuthenticationResultType.Completed)
            {
                _tokenManager.Save(
                    context.AuthorizationData.Credentials.Login,
                    result.TokenData!);
            }

            return result;
        }

        /// <summary>
        /// Runs the second step of a guarded login through the strategy and stores the tokens when
        /// that step completes.
        /// </summary>
        private async Task<AuthenticationResult> ExecuteContinuationFlowAsync(
            AuthenticationContext context,
            Contracts.IAuthenticationStrategy strategy)
        {
            AuthenticationResult result =
                await strategy.ExecuteContinuationAuthorizationAsync(context);

            if (result.Type == AuthenticationResultType.Completed)
            {
                _tokenManager.Save(
                    context.AuthorizationData.Credentials.Login,
                    result.TokenData!);

                // Resetting the guard method to Unknown means that, if this AuthorizationData is
                // passed to ExecuteAsync again, it goes down the initial flow and finds the tokens
                // just saved, not the continuation flow.
                context.AuthorizationData.Guard.Method = GuardMethod.Unknown;
            }

            return result;
        }
    }
}
