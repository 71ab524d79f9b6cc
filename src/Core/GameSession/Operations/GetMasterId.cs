using System;
using System.Threading.Tasks;
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Profiles;

namespace Authorization.Core.GameSession.Operations
{
    /// <summary>
    /// Loads the authenticated user's profile and returns its Id, which the other game-session
    /// operations take as masterId. It throws if the request fails, if the account is banned or if
    /// the Id is blank.
    /// </summary>
    internal sealed class GetMasterId
    {
        public async Task<string> ExecuteAsync(
            GameSessionContext context)
        {
            GetAuthProfileParameters parameters =
                new GetAuthProfileParameters(
                    language: context.AuthorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<
                Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Profiles.GetAuthProfileResult
            > response =
                await context.FourGameClients.Profile.GetAuthProfileInvokeAsync(
                    parameters,
                    context.CancellationToken);

            if (!response.IsSuccess)
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.MasterIdAcquisitionFailed,
                    "Unable to load the account profile.");
            }

            Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Profiles.GetAuthProfileResult profile =
                response.Result;

            // Any non-null Ban blocks here, with no check of a reason. This is stricter than
            // EnsureGameAccount, which blocks only when the ban has a Reason.
            if (profile.Ban != null)
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.AccountBanned,
                    "Your account is blocked.");
            }

            // A null, empty or whitespace Id is treated as a bad server response, so callers can
            // rely on a non-blank master id.
            if (string.IsNullOrWhiteSpace(profile.Id))
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.InvalidServerResponse,
                    "The account service returned an invalid response.");
            }

            return profile.Id;
        }
    }
}
