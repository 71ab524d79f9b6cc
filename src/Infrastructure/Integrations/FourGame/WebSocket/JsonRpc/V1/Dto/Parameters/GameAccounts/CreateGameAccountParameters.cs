/*
 * Immutable params of the createGameAccount JSON-RPC call, serialized from its get-only
 * properties.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAccounts
{
    /// <summary>
    /// Params of "createGameAccount".
    /// </summary>
    internal sealed class CreateGameAccountParameters
    {
        /// <summary>
        /// No argument is checked; each is stored as given.
        /// </summary>
        public CreateGameAccountParameters(
            string masterId,
            string serviceId,
            string fromPartnerId,
            bool isStreamer,
            string language,
            string sdkName)
        {
            MasterId = masterId;
            ServiceId = serviceId;
            FromPartnerId = fromPartnerId;
            IsStreamer = isStreamer;
            Language = language;
            SdkName = sdkName;
        }

        public string MasterId { get; }

        public string ServiceId { get; }

        public string FromPartnerId { get; }

        /// <summary>
        /// Sent as a JSON boolean, not as a string.
        /// </summary>
        public bool IsStreamer { get; }

        /// <summary>
        /// Renamed so that the wire key is "lang"; the other properties are named by whatever
        /// policy the serializer uses.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
