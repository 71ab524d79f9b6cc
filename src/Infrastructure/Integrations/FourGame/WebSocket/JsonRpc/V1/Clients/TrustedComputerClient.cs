/*
 * Lists and adds the trusted computers of a master account over the shared JSON-RPC session. Each
 * call sends its method name and parameters, awaits the raw reply and parses it into
 * TrustedComputerResult entries of name and hardware id.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.TrustedComputers;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.TrustedComputers;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Trusted computers of the account.
    /// </summary>
    internal sealed class TrustedComputerClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public TrustedComputerClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// Typed as a nullable array, so a parsed response may carry null instead of an empty list.
        /// </summary>
        public async Task<JsonRpcResponse<TrustedComputerResult[]?>> GetTrustedComputersInvokeAsync(GetTrustedComputersParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<TrustedComputerResult[]?>.Parse(await _jsonRpcSession.InvokeAsync("getTrustedComputers", parameters, cancellationToken));
        }

        /// <summary>
        /// The params name no computer, only the master id, so the computer that gets added is
        /// decided on the server side and not by this call.
        /// </summary>
        public async Task<JsonRpcResponse<TrustedComputerResult>> AddTrustedComputerInvokeAsync(AddTrustedComputerParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<TrustedComputerResult>.Parse(await _jsonRpcSession.InvokeAsync("addTrustedComputer", parameters, cancellationToken));
        }
    }
}
