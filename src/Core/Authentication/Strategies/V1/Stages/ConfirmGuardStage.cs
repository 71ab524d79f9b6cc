/*
 * Activates an email guard code for the first-version flow. It checks that the guard session id
 * and code are present, sends them with device and session headers, and on success checks that the
 * server echoes back the same session id and code, compared case-insensitively. Every failure ends
 * in an exception, and an already-activated session and a wrong code each get their own error
 * code. A normal return therefore means the guard session is confirmed.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Guard;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Headers.Data;
using System;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V1.Stages
{
    internal sealed class ConfirmGuardStage
    {
        public async Task RequestAsync(AuthenticationContext context)
        {
            var authorizationData = context.AuthorizationData;
            var guardData = authorizationData.Guard;

            // Both checks run before any network call, so a missing id or code fails fast with
            // InvalidOperationException rather than an application error code.
            if (string.IsNullOrWhiteSpace(guardData.SessionId))
            {
                throw new InvalidOperationException("Guard session ID is required for authentication continuation.");
            }

            if (string.IsNullOrWhiteSpace(guardData.Code))
            {
                throw new InvalidOperationException("Guard verification code is required for authentication continuation.");
            }

            var data = new GuardAccessCodesActivateData(authorizationData.Game.Lang, guardData.SessionId, guardData.Code);
            var request = new RequestHeadersData(authorizationData.Device.HardwareId, authorizationData.Device.LauncherId, authorizationData.Device.ComputerName,
                authorizationData.Session.SessionId, authorizationData.Session.SessionToken);
            var result = await context.FourGameClients.GuardV1.GuardAccessCodesActivateSendAsync(data, request, context.CancellationToken);

            if (result.IsSuccess)
            {
                var userSession = result.Content.Data.UserSession;
                // OrdinalIgnoreCase means a code typed as "ab12" still matches "AB12" returned by
                // the server.
                var codeIsMatched = string.Equals(userSession.Code, guardData.Code, StringComparison.OrdinalIgnoreCase);
                var sessionIdIsMatched = string.Equals(userSession.Id, guardData.SessionId, StringComparison.OrdinalIgnoreCase);

                if (codeIsMatched && sessionIdIsMatched)
                {
                    return;
                }

                // A success status alone is not enough: echoed data for a different session or
                // code is reported as invalid guard data.
                throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidGuardData,
                    "Guard confirmation returned unexpected session data.");
            }

            var response = FourGameErrorResponseParser.Parse<FourGameErrorResponse>(result.RawContent, "Guard Access Codes Activate");

            // Only this one error code is singled out; every other error, including unknown ones,
            // becomes InvalidGuardCode with the server's description.
            if (string.Equals(response.Error.Code, "guard.sessionisalreadyactivated", StringComparison.OrdinalIgnoreCase))
            {
                throw new ExceptionApp(AuthorizationExceptionErrorCode.GuardSessionAlreadyActivated, response.Error.Description);
            }

            throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidGuardCode, response.Error.Description);
        }
    }
}
