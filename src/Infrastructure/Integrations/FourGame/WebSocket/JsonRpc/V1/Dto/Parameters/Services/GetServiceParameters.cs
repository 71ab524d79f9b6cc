/*
 * Immutable params of getService: the service id to look up, with language and SDK name.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Services
{
    /// <summary>
    /// Params of "getService".
    /// </summary>
    internal sealed class GetServiceParameters
    {
        public GetServiceParameters(
            string serviceId,
            string language,
            string sdkName)
        {
            ServiceId = serviceId;
            Language = language;
            SdkName = sdkName;
        }

        public string ServiceId { get; }

        /// <summary>
        /// Sent as "lang", the key that every one of these params uses for the language.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
