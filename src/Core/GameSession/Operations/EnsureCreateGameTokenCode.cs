/*
 * Obtains a game token code, whose login and password become the game credentials, and accepts
 * license agreements along the way when the service asks for them. Each pass of the ExecuteAsync
 * loop calls CreateGameTokenCodeAsync, which returns a result, returns an agreement id to accept,
 * or throws. After each accepted agreement the request is repeated. The set of accepted ids bounds
 * how many rounds can happen.
 */
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Errors;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAuths;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAuths;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Authorization.Core.GameSession.Operations
{
    internal sealed class EnsureCreateGameTokenCode
    {
        private readonly EnsureLicenseAccepted _ensureLicenseAccepted;
        private readonly GetServiceName _getServiceName;

        public EnsureCreateGameTokenCode()
        {
            _ensureLicenseAccepted = new EnsureLicenseAccepted();
            _getServiceName = new GetServiceName();
        }

        public async Task<CreateGameTokenCodeResult> ExecuteAsync(
            GameSessionContext context,
            GameAccountResult gameAccountData)
        {
            // Holds the ids accepted during this call, used to catch a repeat request for the same
            // agreement and to cap the number of distinct agreements.
            HashSet<long> acceptedLicenseAgreementIds = [];

            while (true)
            {
                // =====================================
                // CREATE GAME TOKEN CODE
                // =====================================
                (CreateGameTokenCodeResult result, long? requiresLicenseAgreementId) = await
                    CreateGameTokenCodeAsync(
                    context,
                    gameAccountData);

                if (result != null)
                    return result;

                // Reached when a successful reply carried a null result or the license error
                // carried no agreement id.
                if (requiresLicenseAgreementId == null)
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.GameTokenCreationFailed,
                        "Unable to create the game authorization data.");
                }

                // Add returns false for an id already accepted in this call. For example, if
                // agreement 5 is accepted and then requested again, the loop ends here instead of
                // accepting it forever.
                if (!acceptedLicenseAgreementIds.Add(
                    requiresLicenseAgreementId.Value))
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.GameTokenCreationFailed,
                        "Unable to create the game authorization data because the same license agreement was requested again after being accepted.");
                }

                // The cap is checked after adding, so up to 10 distinct agreements are accepted
                // and an 11th distinct request throws before it is accepted.
                if (acceptedLicenseAgreementIds.Count > 10)
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.GameTokenCreationFailed,
                        "Too many license agreements were required to create the game authorization data.");
                }

                // Accept under the account's master id, then loop back and retry the token
                // request.
                await _ensureLicenseAccepted.ExecuteAsync(
                    context,
                    gameAccountData.MasterId,
                    requiresLicenseAgreementId.Value);
            }
        }

        /// <summary>
        /// Sends one token code request and sorts the reply into three outcomes: (result, null) on
        /// success, (null, agreement id) when a license must be accepted, or an exception for any
        /// other error.
        /// </summary>
        private async Task<(CreateGameTokenCodeResult, long?)> CreateGameTokenCodeAsync(
            GameSessionContext context,
            GameAccountResult gameAccountData)
        {
            Core.Models.AuthorizationData authorizationData = context.AuthorizationData;

            string accessToken = context.TokenData.AccessToken;

            // Auto-login is always false. The login and master id come from the game account, and
            // the partner ids and language come from the game data.
            CreateGameTokenCodeParameters createGameTokenCodeParameters = new CreateGameTokenCodeParameters(
                accessToken: accessToken,
                fromPartnerId: authorizationData.Game.FromPartnerId,
                isAutoLogin: false,
                login: gameAccountData.Login,
                masterId: gameAccountData.MasterId,
                toPartnerId: authorizationData.Game.ToPartnerId,
                language: authorizationData.Game.Lang,
                clientType: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<CreateGameTokenCodeResult> createGameTokenCode =
                await context.FourGameClients.GameAuth.CreateGameTokenCodeInvokeAsync(
                    createGameTokenCodeParameters,
                    context.CancellationToken);

            if (createGameTokenCode.IsSuccess)
                return (createGameTokenCode.Result, null);

            JsonRpc.Client.Toolkit.Models.JsonRpcError createGameTokenCodeError = createGameTokenCode.Error;

            // For a ban reply, the error data must parse and be non-null; otherwise the ban cannot
            // be described and a separate error code is thrown.
            if (createGameTokenCodeError.Code == "gameauth.accountbanned")
            {
                if (!createGameTokenCodeError.TryGetData<AccountBannedErrorData>(out var properties) ||
                    properties == null)
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.InvalidBanResponse,
                        "Unable to read the account restriction information.");
                }

                // Only "eu" selects the English reason; every other language, including null,
                // selects "ru".
                string language = authorizationData.Game.Lang == "eu"
                    ? "en"
                    : "ru";

                // If the reason has no entry for that language, the first value enumerated is
                // used, and an empty dictionary gives a fixed fallback text.
                if (!properties.Reason.TryGetValue(language, out string reason))
                {
                    reason = properties.Reason.Values.FirstOrDefault()
                        ?? "Reason not provided.";
                }

                // The ban end is shown in local time as day.month.year followed by 24-hour
                // hours:minutes:seconds.
                string until = properties.Until
                    .ToLocalTime()
                    .ToString("dd.MM.yyyy HH:mm:ss");

                // The service name is fetched only on this path, to name the service in the ban
                // message.
                string serviceName = await _getServiceName.ExecuteAsync(context);

                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.AccountBanned,
                    $"Your game account is blocked on {serviceName} " +
                    $"until {until}. " +
                    $"Reason: {reason}");
            }

            // The agreement id goes back to ExecuteAsync, which accepts it and retries; unreadable
            // data throws instead.
            if (createGameTokenCodeError.Code == "license.agreement.not.accepted")
            {
                if (!createGameTokenCodeError.TryGetData
                    <AcceptedLicenseRequiredErrorData>(out var properties))
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.InvalidLicenseResponse,
                        "Unable to read license agreement data.");
                }

                return (null, properties.LicenseAgreementId);
            }

            // A guard prompt at this stage is not retried; it is reported as an unexpected
            // authorization error.
            if (createGameTokenCodeError.Code == "guard.emailcoderequired")
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.UnexpectedGuardRequired,
                    "An unexpected authorization error occurred. Please contact support.");
            }

            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.GameTokenCreationFailed,
                "Unable to create the game authorization data.");
        }
    }
}
