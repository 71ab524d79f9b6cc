/*
 * Wraps the two game-account JSON-RPC methods: each call sends its method name and parameter
 * object through the shared session, awaits the raw reply and has JsonRpcResponse parse it into
 * the typed result.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAccounts;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Game accounts of the master account.
    /// </summary>
    internal sealed class GameAccountClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public GameAccountClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// The result is typed as a nullable array, so callers have to handle a null result as well
        /// as an empty array before they read any account.
        /// </summary>
        public async Task<JsonRpcResponse<GameAccountResult[]?>> GetGameAccountInvokeAsync(GetGameAccountParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<GameAccountResult[]?>.Parse(await _jsonRpcSession.InvokeAsync("getGameAccount", parameters, cancellationToken));
        }

        /// <summary>
        /// Unlike the lookup, the create call is typed as a single, non-nullable GameAccountResult.
        /// </summary>
        public async Task<JsonRpcResponse<GameAccountResult>> CreateGameAccountInvokeAsync(CreateGameAccountParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<GameAccountResult>.Parse(await _jsonRpcSession.InvokeAsync("createGameAccount", parameters, cancellationToken));
        }
    }
}
