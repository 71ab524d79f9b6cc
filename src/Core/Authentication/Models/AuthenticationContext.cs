/*
 * Holds one run's sign-in data, its REST clients and its cancellation token for the strategies to
 * share. DisposeAsync disposes the HTTP session synchronously and returns an already completed
 * task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Core.Models;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Clients;

namespace Authorization.Core.Authentication.Models
{
    /// <summary>
    /// Bundles the sign-in data with the REST clients of one HTTP session. Disposing the context
    /// disposes that session.
    /// </summary>
    internal sealed class AuthenticationContext : IAsyncDisposable
    {
        public AuthenticationContext(
            AuthorizationData authorizationData,
            FourGameClients fourGameClients,
            CancellationToken cancellationToken)
        {
            AuthorizationData = authorizationData;
            FourGameClients = fourGameClients;
            CancellationToken = cancellationToken;
        }

        public AuthorizationData AuthorizationData { get; }
        public FourGameClients FourGameClients { get; }
        public CancellationToken CancellationToken { get; }

        public ValueTask DisposeAsync()
        {
            // All five clients in FourGameClients were built on this one session, so none of them
            // should be used once the context is disposed.
            FourGameClients.httpSession.Dispose();

            return ValueTask.CompletedTask;
        }
    }
}
