/*
 * Wraps one connected JSON-RPC session together with the data that game-session operations need:
 * the service clients, the authorization data, the tokens and the cancellation token to use for
 * every call. The session itself stays private, so callers can only disconnect or dispose it
 * through this wrapper.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using JsonRpc.Session.Toolkit.Interfaces;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Models;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.Clients;

namespace Authorization.Core.GameSession.Models
{
    internal sealed class GameSessionContext : IAsyncDisposable
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        /// <summary>
        /// Every reference argument is required and a null throws ArgumentNullException. The
        /// cancellation token is stored as passed and is what each operation forwards to its RPC
        /// calls.
        /// </summary>
        public GameSessionContext(
            IJsonRpcSession jsonRpcSession,
            FourGameClients fourGameClients,
            Authorization.Core.Models.AuthorizationData authorizationData,
            TokenData tokenData,
            CancellationToken cancellationToken)
        {
            _jsonRpcSession = jsonRpcSession ?? throw new ArgumentNullException(nameof(jsonRpcSession));
            FourGameClients = fourGameClients ?? throw new ArgumentNullException(nameof(fourGameClients));
            AuthorizationData = authorizationData ?? throw new ArgumentNullException(nameof(authorizationData));
            TokenData = tokenData ?? throw new ArgumentNullException(nameof(tokenData));
            CancellationToken = cancellationToken;
        }

        public FourGameClients FourGameClients { get; }
        public Core.Models.AuthorizationData AuthorizationData { get; }
        public TokenData TokenData { get; }
        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// Sends a NormalClosure with an empty description. It does not dispose the session, so
        /// DisposeAsync is still needed afterwards.
        /// </summary>
        public Task DisconnectAsync()
        {
            return _jsonRpcSession.DisconnectAsync(WebSocketCloseStatus.NormalClosure, string.Empty);
        }
        /// <summary>
        /// Forwards to the session's own disposal; GameSessionFactory relies on this being the only
        /// cleanup the returned context needs.
        /// </summary>
        public ValueTask DisposeAsync()
        {
            return _jsonRpcSession.DisposeAsync();
        }
    }
}
