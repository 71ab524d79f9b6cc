/*
 * Fetches the signed-in profile over the shared JSON-RPC session. The reply is parsed into
 * GetAuthProfileResult, whose id serves as the master id that the account, licence and
 * trusted-computer parameters carry.
 */
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Profiles;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Profiles;
using JsonRpc.Client.Toolkit.Models;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients
{
    /// <summary>
    /// The signed-in profile.
    /// </summary>
    internal sealed class ProfileClient
    {
        private readonly IJsonRpcSession _jsonRpcSession;

        public ProfileClient(IJsonRpcSession jsonRpcSession)
        {
            _jsonRpcSession = jsonRpcSession;
        }

        /// <summary>
        /// Awaits the raw reply from the shared session before Parse reads it, so cancellation
        /// covers only the wait.
        /// </summary>
        public async Task<JsonRpcResponse<GetAuthProfileResult>> GetAuthProfileInvokeAsync(GetAuthProfileParameters parameters, CancellationToken cancellationToken)
        {
            return JsonRpcResponse<GetAuthProfileResult>.Parse(await _jsonRpcSession.InvokeAsync("getAuthProfile", parameters, cancellationToken));
        }
    }
}
