/*
 * Immutable params of getGameAccount, naming the master account and the service whose accounts are
 * looked up.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAccounts
{
    /// <summary>
    /// Params of "getGameAccount".
    /// </summary>
    internal sealed class GetGameAccountParameters
    {
        public GetGameAccountParameters(
            string masterId,
            string serviceId,
            string language,
            string sdkName)
        {
            MasterId = masterId;
            ServiceId = serviceId;
            Language = language;
            SdkName = sdkName;
        }

        public string MasterId { get; }

        public string ServiceId { get; }

        /// <summary>
        /// JsonPropertyName makes the wire key "lang" while the property stays Language.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
