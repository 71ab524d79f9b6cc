/*
 * Sends a guard access code to the server over the shared JSON-RPC session and parses the reply
 * into the session id and code that the server returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Guards;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Guards;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Guard codes over the socket.
    /// </summary>
    internal sealed class GuardClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public GuardClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// The session id in the parameters is the guard session named by a guard.emailcoderequired
        /// error, so this call follows that error rather than standing on its own.
        /// </summary>
        public async Task<JsonRpcResponse<ActivateGuardAccessCodeResult>> ActivateGuardAccessCodeInvokeAsync(ActivateGuardAccessCodeParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<ActivateGuardAccessCodeResult>.Parse(await _jsonRpcSession.InvokeAsync("activateGuardAccessCode", parameters, cancellationToken));
        }
    }
}
