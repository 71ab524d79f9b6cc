/*
 * Reads game service data over the shared JSON-RPC session: getService returns a service and its
 * name, and getServiceStatus returns the availability of each server in one server list.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Services;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Game services and their status.
    /// </summary>
    internal sealed class ServiceClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public ServiceClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// The result is typed nullable, so the parsed response may hold null; check it before
        /// reading Id or Name.
        /// </summary>
        public async Task<JsonRpcResponse<GetServiceResult?>> GetServiceInvokeAsync(GetServiceParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<GetServiceResult?>.Parse(await _jsonRpcSession.InvokeAsync("getService", parameters, cancellationToken));
        }

        /// <summary>
        /// Also typed nullable; when present, Servers lists each server of the requested server
        /// list with its IsAvailable flag.
        /// </summary>
        public async Task<JsonRpcResponse<GetServiceStatusResult?>> GetServiceStatusInvokeAsync(GetServiceStatusParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<GetServiceStatusResult?>.Parse(await _jsonRpcSession.InvokeAsync("getServiceStatus", parameters, cancellationToken));
        }
    }
}
