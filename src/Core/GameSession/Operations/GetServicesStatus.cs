using System;
using System.Linq;
using System.Threading.Tasks;
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Services;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services;

namespace Authorization.Core.GameSession.Operations
{
    /// <summary>
    /// Reports whether every server in the live server list of the target service is available.
    /// </summary>
    internal class GetServicesStatus
    {
        public async Task<bool> ExecuteAsync(
            GameSessionContext context)
        {
            Core.Models.AuthorizationData authorizationData =
                context.AuthorizationData;

            // The server list id is fixed to "live", so only that list's servers are checked.
            GetServiceStatusParameters parameters =
                new GetServiceStatusParameters(
                    serviceId: authorizationData.Game.ToPartnerId,
                    serverListId: "live",
                    language: authorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<GetServiceStatusResult?> response =
                await context.FourGameClients.Service.GetServiceStatusInvokeAsync(
                    parameters,
                    context.CancellationToken);

            // A response for a different service id than the one requested is rejected along with
            // failed or empty responses, so the availability below always belongs to the target
            // service.
            if (!response.IsSuccess ||
                response.Result == null ||
                !string.Equals(
                    response.Result.ServiceId,
                    authorizationData.Game.ToPartnerId,
                    StringComparison.Ordinal))
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.ServiceDataAcquisitionFailed,
                    "Unable to load the game service status information.");
            }

            // All returns true only when every server reports IsAvailable. For example, three
            // servers with one unavailable give false, and an empty server list gives true.
            return response.Result.Servers.All(server => server.IsAvailable);
        }
    }
}
