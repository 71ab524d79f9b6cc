/*
 * Sends a password grant with the user's login and password and turns the reply into tokens, a
 * guard session id, or an exception. If the server requires an email code, the guard session id is
 * read from the error's data payload and returned with null tokens. Data-not-found errors are
 * narrowed to invalid login or invalid password by reading a quoted name from the error
 * description. AuthenticationStrategyV1 checks the tokens for null to choose between completing
 * and asking for continuation.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors.Data;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Headers.Data;
using System;
using System.Threading.Tasks;

namespace Authorization.Core.Authentication.Strategies.V1.Stages
{
    internal sealed class PasswordAuthorizationStage
    {
        /// <summary>
        /// A non-null tokenData means login finished and guardSessionId is null; a null tokenData
        /// means the second item carries the guard session id.
        /// </summary>
        public async Task<(TokenData tokenData, string guardSessionId)> RequestAsync(AuthenticationContext context)
        {
            var authorizationData = context.AuthorizationData;
            var data = new PasswordGrantData(authorizationData.Game.Lang, authorizationData.Credentials.Password, authorizationData.Credentials.Login, true);
            var request = new RequestHeadersData(authorizationData.Device.HardwareId, authorizationData.Device.LauncherId, authorizationData.Device.ComputerName,
                authorizationData.Session.SessionId, authorizationData.Session.SessionToken);
            var result = await context.FourGameClients.ConnectV1.PasswordGrantSendAsync(data, request, context.CancellationToken);

            if (result.IsSuccess)
            {
                var tokenData = new TokenData
                {
                    AccessToken = result.Content.AccessToken,
                    RefreshToken = result.Content.RefreshToken
                };

                return (tokenData, null);
            }

            var response = FourGameErrorResponseParser.Parse<FourGameErrorResponse>(result.RawContent, "PasswordGrant");
            var error = response.Error;

            if (string.Equals(error.Code, "auth.datanotfound", StringComparison.OrdinalIgnoreCase))
            {
                // For a description like "Entity 'PasswordData' not found" the helper yields
                // PasswordData, giving "Invalid password". With no quoted name, or an unrecognised
                // one, control falls through to the generic message below.
                if (TryGetDataName(error.Description, out var dataName))
                {
                    if (string.Equals(dataName, "PasswordData", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidCredentials, "Invalid password.");
                    }

                    if (string.Equals(dataName, "UserProfile", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidCredentials, "Invalid login.");
                    }
                }

                throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidCredentials, "Invalid login or password.");
            }

            if (string.Equals(error.Code, "guard.emailcoderequired", StringComparison.OrdinalIgnoreCase))
            {
                // Without the data payload there is no guard session id to return, so the flow
                // could not continue.
                if (error.Data == null)
                {
                    throw new ExceptionApp(AuthorizationExceptionErrorCode.InvalidServerResponse, "Guard verification was requested, but guard session data was not returned.");
                }

                // The error's data payload is parsed a second time, into the guard-specific shape,
                // to read the session id.
                var guardData = FourGameErrorResponseParser.Parse<GuardEmailCodeRequiredErrorData>(error.Data, "Password Grant");

                return (null, guardData.SessionId);
            }

            // Any other error code ends the attempt with the server's description.
            throw new ExceptionApp(AuthorizationExceptionErrorCode.AuthorizationFailed, error.Description);
        }

        /// <summary>
        /// Returns the text between the first two single quotes of message. It returns false for a
        /// null or blank message, for fewer than two quotes, or when only whitespace lies between
        /// them.
        /// </summary>
        private static bool TryGetDataName(string message, out string dataName)
        {
            dataName = null;

            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            var start = message.IndexOf('\'');
            if (start < 0)
            {
                return false;
            }

            var end = message.IndexOf('\'', start + 1);
            if (end < 0)
            {
                return false;
            }

            // For "x 'UserProfile' y", start is 2 and end is 14, so 11 characters are taken from
            // index 3, giving UserProfile.
            dataName = message.Substring(start + 1, end - start - 1);

            return !string.IsNullOrWhiteSpace(dataName);
        }
    }
}
