using System;
using System.Linq;
using System.Threading.Tasks;
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAccounts;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts;

namespace Authorization.Core.GameSession.Operations
{
    /// <summary>
    /// Makes sure a game account exists for a master id on the configured service, then returns it.
    /// It looks the account up first and creates one when none matches. If the existing account
    /// carries a ban with a reason, it loads the service name through GetServiceName and throws
    /// AccountBanned with the ban end time. Accounts that have just been created skip the ban
    /// check.
    /// </summary>
    internal sealed class EnsureGameAccount
    {
        private readonly GetServiceName _getServiceName;

        public EnsureGameAccount()
        {
            _getServiceName = new GetServiceName();
        }

        public async Task<GameAccountResult> ExecuteAsync(
            GameSessionContext context,
            string masterId)
        {
            GameAccountResult? gameAccount =
                await GetGameAccountAsync(
                    context,
                    masterId);

            // A null here covers both the not-found error code and a successful response with no
            // entry for this master id, so both lead to creation.
            if (gameAccount == null)
            {
                return await CreateGameAccountAsync(
                    context,
                    masterId);
            }

            // Only a ban with a non-null Reason blocks. A Ban object whose Reason is null is
            // treated as no ban, and the account is returned.
            if (gameAccount.Ban != null && gameAccount.Ban.Reason != null)
            {
                string serviceName =
                    await _getServiceName.ExecuteAsync(
                        context);

                // Ban.Until is converted to local time and formatted as day.month.year
                // hours:minutes:seconds with two-digit fields, for the user-facing message.
                string until =
                    gameAccount.Ban.Until
                        .ToLocalTime()
                        .ToString("dd.MM.yyyy HH:mm:ss");

                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.AccountBanned,
                    $"Your game account is blocked on {serviceName} until {until}.");
            }

            return gameAccount;
        }

        private static async Task<GameAccountResult?> GetGameAccountAsync(
            GameSessionContext context,
            string masterId)
        {
            GetGameAccountParameters parameters =
                new GetGameAccountParameters(
                    masterId: masterId,
                    serviceId: context.AuthorizationData.Game.ToPartnerId,
                    language: context.AuthorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<GameAccountResult[]?> response =
                await context.FourGameClients.GameAccount.GetGameAccountInvokeAsync(
                    parameters,
                    context.CancellationToken);

            if (response.IsSuccess)
            {
                // Accounts are matched by exact, case-sensitive MasterId; other entries in the
                // array are ignored.
                return response.Result.FirstOrDefault(x =>
                    string.Equals(
                        x.MasterId,
                        masterId,
                        StringComparison.Ordinal));
            }

            // This specific error code means the user has no accounts yet and is not a failure.
            // Any other error code falls through to GameAccountLoadFailed.
            if (string.Equals(
                    response.Error.Code,
                    "gameauth.gameaccountsnotfound",
                    StringComparison.Ordinal))
            {
                return null;
            }

            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.GameAccountLoadFailed,
                "Unable to load the game account.");
        }

        private static async Task<GameAccountResult> CreateGameAccountAsync(
            GameSessionContext context,
            string masterId)
        {
            // New accounts are created with isStreamer false and carry both the target service id
            // and FromPartnerId from the game settings.
            CreateGameAccountParameters parameters =
                new CreateGameAccountParameters(
                    masterId: masterId,
                    serviceId: context.AuthorizationData.Game.ToPartnerId,
                    fromPartnerId: context.AuthorizationData.Game.FromPartnerId,
                    isStreamer: false,
                    language: context.AuthorizationData.Game.Lang,
                    sdkName: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<GameAccountResult> response =
                await context.FourGameClients.GameAccount.CreateGameAccountInvokeAsync(
                    parameters,
                    context.CancellationToken);

            if (response.IsSuccess)
            {
                return response.Result;
            }

            // The response error is not inspected; every failed creation becomes
            // GameAccountCreationFailed.
            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.GameAccountCreationFailed,
                "Unable to create the game account.");
        }
    }
}
