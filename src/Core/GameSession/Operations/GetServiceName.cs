using System;
using Authorization.Core.GameSession.Models;
using Authorization.Core.GameSession.Operations;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Services;
using JsonRpc.Client.Toolkit.Models;

using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services;

namespace Authorization.Core.GameSession.Operations
{
    /// <summary>
    /// Looks up the configured target service, ToPartnerId, and returns its display name.
    /// EnsureGameAccount uses it to build the ban message.
    /// </summary>
    internal sealed class GetServiceName
    {
        public async Task<string> ExecuteAsync(GameSessionContext context)
        {
            Core.Models.AuthorizationData authData = context.AuthorizationData;
            GetServiceParameters parameters = new GetServiceParameters(
                serviceId: authData.Game.ToPartnerId,
                language: authData.Game.Lang,
                sdkName: "Forgame");

            JsonRpcResponse<GetServiceResult?> response =
                await context.FourGameClients.Service
                    .GetServiceInvokeAsync(parameters, context.CancellationToken);

            // A failed call, a null result and a blank name are all reported the same way, so a
            // returned name is always non-blank.
            if (!response.IsSuccess || response.Result == null || string.IsNullOrWhiteSpace(response.Result.Name))
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.ServiceDataAcquisitionFailed,
                    "Unable to load the game service information.");
            }

            return response.Result.Name;
        }
    }
}
