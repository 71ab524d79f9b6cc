/*
 * Maps an authorization version to a newly built authentication strategy. V1 and V2 each get a
 * fresh strategy instance with its own stage objects. Any other value throws an application
 * exception with the UnsupportedVersion code instead of returning null.
 */
using Authorization.Core.Authentication.Contracts;
using Authorization.Core.Authentication.Strategies.V1;
using Authorization.Core.Authentication.Strategies.V2;
using Authorization.Core.Versions;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;

namespace Authorization.Core.Authentication.Resolvers
{
    internal sealed class AuthenticationStrategyResolver
    {
        /// <summary>
        /// Every call builds a new instance, so two calls never share the same strategy object.
        /// </summary>
        public IAuthenticationStrategy Resolve(AuthorizationVersion authorizationVersion)
        {
            IAuthenticationStrategy strategy;

            switch (authorizationVersion)
            {
                case AuthorizationVersion.V1:
                    strategy = new AuthenticationStrategyV1();
                    break;
                case AuthorizationVersion.V2:
                    strategy = new AuthenticationStrategyV2();
                    break;
                default:
                    throw new ExceptionApp(AuthorizationExceptionErrorCode.UnsupportedVersion, $"Unsupported authorization version: {authorizationVersion}.");
            }

            return strategy;
        }
    }
}
