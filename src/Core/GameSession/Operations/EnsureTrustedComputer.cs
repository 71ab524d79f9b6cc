/*
 * Makes sure the current device is a trusted computer for a master id. Unless the guard method is
 * AddTrustedComputer, it first lists trusted computers and returns AlreadyTrusted when one matches
 * both the computer name and the hardware id. Otherwise it asks the service to add the device.
 * That either succeeds, reports that an emailed guard code is needed by returning a guard session
 * id, or throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Authorization.Core.GameSession.Enums;
using Authorization.Core.GameSession.Models;
using Authorization.Core.Guards;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Errors;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.TrustedComputers;
using TrustedComputerDto = Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.TrustedComputers.TrustedComputerResult;

namespace Authorization.Core.GameSession.Operations
{
    internal sealed class EnsureTrustedComputer
    {
        public async Task<TrustedComputerResult> ExecuteAsync(
            GameSessionContext context,
            string masterId)
        {
            // With the guard method already set to AddTrustedComputer the listing is skipped and
            // an add is always attempted, as the caller is resuming an add rather than checking
            // again.
            if (context.AuthorizationData.Guard.Method !=
                GuardMethod.AddTrustedComputer)
            {
                bool alreadyTrusted =
                    await IsTrustedComputerAsync(
                        context,
                        masterId);

                if (alreadyTrusted)
                {
                    return new TrustedComputerResult(
                        TrustedComputerStatus.AlreadyTrusted);
                }
            }

            return await AddTrustedComputerAsync(
                context,
                masterId);
        }

        private static async Task<bool> IsTrustedComputerAsync(
            GameSessionContext context,
            string masterId)
        {
            Core.Models.AuthorizationData authorizationData =
                context.AuthorizationData;

            GetTrustedComputersParameters parameters =
                new GetTrustedComputersParameters(
                    masterId: masterId,
                    language: authorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<TrustedComputerDto[]?> response =
                await context.FourGameClients.TrustedComputer.GetTrustedComputersInvokeAsync(
                    parameters,
                    context.CancellationToken);

            if (!response.IsSuccess)
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.TrustedComputerCheckFailed,
                    "Unable to check the trusted computer.");
            }

            // A match needs one entry whose Name and HardwareId both equal the device values
            // exactly. An entry matching only one field does not count, and an empty list returns
            // false.
            return response.Result.Any(x =>
                       string.Equals(
                           x.Name,
                           authorizationData.Device.ComputerName,
                           StringComparison.Ordinal) &&
                       string.Equals(
                           x.HardwareId,
                           authorizationData.Device.HardwareId,
                           StringComparison.Ordinal));
        }

        private static async Task<TrustedComputerResult> AddTrustedComputerAsync(
            GameSessionContext context,
            string masterId)
        {
            Core.Models.AuthorizationData authorizationData =
                context.AuthorizationData;

            // No device fields are sent in this request. The session's endpoint, built by
            // GameSessionFactory, carries the hardware id and computer name, and the response is
            // checked against those same values.
            AddTrustedComputerParameters parameters =
                new AddTrustedComputerParameters(
                    masterId: masterId,
                    language: authorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<TrustedComputerDto> response =
                await context.FourGameClients.TrustedComputer.AddTrustedComputerInvokeAsync(
                    parameters,
                    context.CancellationToken);

            if (response.IsSuccess)
            {
                TrustedComputerDto computer =
                    response.Result;

                bool hasSameName =
                    string.Equals(
                        computer.Name,
                        authorizationData.Device.ComputerName,
                        StringComparison.Ordinal);

                bool hasSameHardwareId =
                    string.Equals(
                        computer.HardwareId,
                        authorizationData.Device.HardwareId,
                        StringComparison.Ordinal);

                // A success whose returned name or hardware id differs from this device is treated
                // as an invalid response, not as Added.
                if (!hasSameName || !hasSameHardwareId)
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.InvalidTrustedComputerResponse,
                        "The trusted computer service returned an invalid response.");
                }

                return new TrustedComputerResult(
                    TrustedComputerStatus.Added);
            }

            // The guard case needs all three: the error data must parse as
            // GuardEmailCodeRequiredErrorData, be non-null and carry a non-blank SessionId. Any
            // other error, including guard data without a session id, falls through to
            // TrustedComputerCreationFailed.
            if (response.Error.TryGetData(
                    out GuardEmailCodeRequiredErrorData? guardEmailCodeRequiredError) &&
                guardEmailCodeRequiredError != null &&
                !string.IsNullOrWhiteSpace(
                    guardEmailCodeRequiredError.SessionId))
            {
                // The session id is returned so the caller can continue the guard step; the status
                // alone would not be enough to resume it.
                return new TrustedComputerResult(
                    TrustedComputerStatus.GuardRequired,
                    guardEmailCodeRequiredError.SessionId);
            }

            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.TrustedComputerCreationFailed,
                "Unable to add the trusted computer.");
        }
    }
}
