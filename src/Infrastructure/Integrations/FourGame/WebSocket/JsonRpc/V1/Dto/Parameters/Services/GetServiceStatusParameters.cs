/*
 * Immutable params of getServiceStatus; besides the service id it names one server list, and the
 * result reports only that list's servers.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Services
{
    /// <summary>
    /// Params of "getServiceStatus".
    /// </summary>
    internal sealed class GetServiceStatusParameters
    {
        public GetServiceStatusParameters(
            string serviceId,
            string serverListId,
            string language,
            string sdkName)
        {
            ServiceId = serviceId;
            ServerListId = serverListId;
            Language = language;
            SdkName = sdkName;
        }

        public string ServiceId { get; }

        public string ServerListId { get; }

        /// <summary>
        /// Serialized under "lang" through JsonPropertyName.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
