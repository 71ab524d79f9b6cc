/*
 * Asks the server, over the shared JSON-RPC session, to issue a game token code: the parameters
 * are sent under "createGameTokenCode" and the raw reply is parsed into a login and a one-time
 * password.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAuths;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAuths;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Game token codes: the one-time password of a game login.
    /// </summary>
    internal sealed class GameAuthClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public GameAuthClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// The cancellation token covers only the wait for the reply; Parse runs after the await
        /// has returned.
        /// </summary>
        public async Task<JsonRpcResponse<CreateGameTokenCodeResult>> CreateGameTokenCodeInvokeAsync(CreateGameTokenCodeParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<CreateGameTokenCodeResult>.Parse(await _jsonRpcSession.InvokeAsync("createGameTokenCode", parameters, cancellationToken));
        }
    }
}
