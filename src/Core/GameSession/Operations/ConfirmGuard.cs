/*
 * Confirms a guard verification code with the remote guard service before the trusted-computer
 * step continues. ExecuteAsync takes the session id and code from the context's AuthorizationData
 * and sends them. It returns normally only when the reply echoes back the same session; every
 * other outcome throws.
 */
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Guards;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Guards;
using System;
using System.Threading.Tasks;

namespace Authorization.Core.GameSession.Operations
{
    internal sealed class ConfirmGuard
    {
        public async Task ExecuteAsync(
            GameSessionContext context)
        {
            Core.Models.AuthorizationData authorizationData = context.AuthorizationData;

            Core.Models.AuthorizationGuardData guard = authorizationData.Guard;

            // Both values must be non-blank before any request is sent; null, empty or
            // whitespace-only values throw immediately.
            if (string.IsNullOrWhiteSpace(guard.SessionId))
            {
                throw new InvalidOperationException(
                    "Guard session ID is required " +
                    "for game session continuation.");
            }

            if (string.IsNullOrWhiteSpace(guard.Code))
            {
                throw new InvalidOperationException(
                    "Guard verification code is required " +
                    "for game session continuation.");
            }

            // The language comes from the game data, and the client type is a fixed string.
            ActivateGuardAccessCodeParameters activateGuardAccessCodeParameters =
                new ActivateGuardAccessCodeParameters(
                    guard.SessionId,
                    guard.Code,
                    language: authorizationData.Game.Lang,
                    clientType: "Forgame");

            JsonRpc.Client.Toolkit.Models.JsonRpcResponse<
                ActivateGuardAccessCodeResult
            > activateGuardAccessCode =
                await context.FourGameClients.Guard.ActivateGuardAccessCodeInvokeAsync(
                    activateGuardAccessCodeParameters,
                    context.CancellationToken);

            if (activateGuardAccessCode.IsSuccess)
            {
                ActivateGuardAccessCodeResult session = activateGuardAccessCode.Result;

                // The reply must echo the submitted code and session id. The comparison ignores
                // case, so "AbC" matches "abc", and a null field in the reply never matches the
                // non-blank input checked above.
                bool codesEqual = string.Equals(
                    session.UserSession.Code,
                    guard.Code,
                    StringComparison.OrdinalIgnoreCase);

                bool sessionIdsEqual = string.Equals(
                    session.UserSession.Id,
                    guard.SessionId,
                    StringComparison.OrdinalIgnoreCase);

                if (!codesEqual || !sessionIdsEqual)
                {
                    throw new InvalidOperationException(
                        "Guard confirmation returned unexpected session data.");
                }

                return;
            }

            // One error code is reported as an already used session. Every other error, whatever
            // its code, is reported as an invalid or expired code.
            if (activateGuardAccessCode.Error.Code ==
                "guard.sessionisalreadyactivated")
            {
                throw new ExceptionApp(
                    AuthorizationExceptionErrorCode.GuardSessionAlreadyActivated,
                    "The verification session has already been used.");
            }

            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.InvalidGuardCode,
                "The verification code is invalid or has expired.");
        }
    }
}
