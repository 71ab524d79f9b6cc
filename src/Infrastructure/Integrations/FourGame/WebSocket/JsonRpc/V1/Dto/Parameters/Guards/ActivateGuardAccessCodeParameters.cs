/*
 * Immutable params of activateGuardAccessCode, pairing a guard session id with the code entered
 * for it.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Guards
{
    /// <summary>
    /// Params of "activateGuardAccessCode".
    /// </summary>
    internal sealed class ActivateGuardAccessCodeParameters
    {
        public ActivateGuardAccessCodeParameters(
            string sessionId,
            string code,
            string language,
            string clientType)
        {
            SessionId = sessionId;
            Code = code;
            Language = language;
            ClientType = clientType;
        }

        /// <summary>
        /// The id from a guard.emailcoderequired error; the reply echoes it back in
        /// GuardUserSessionResult.
        /// </summary>
        public string SessionId { get; }

        public string Code { get; }

        /// <summary>
        /// Sent under the key "lang".
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string ClientType { get; }
    }
}
