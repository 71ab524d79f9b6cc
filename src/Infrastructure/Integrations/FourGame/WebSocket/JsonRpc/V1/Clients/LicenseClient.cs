/*
 * Accepts a licence agreement for the master account over the shared JSON-RPC session; the
 * agreement id is the one named in a license.agreement.not.accepted error.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Licenses;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// Licence agreements.
    /// </summary>
    internal sealed class LicenseClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public LicenseClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// Parsed as JsonRpcResponse&lt;object&gt; because no result payload is read; success or
        /// error is all the caller learns.
        /// </summary>
        public async Task<JsonRpcResponse<object>> AcceptLicenseInvokeAsync(AcceptLicenseParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<object>.Parse(await _jsonRpcSession.InvokeAsync("acceptLicense", parameters, cancellationToken));
        }
    }
}
