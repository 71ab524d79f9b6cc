/*
 * Immutable params of getAuthProfile with only language and SDK name; no user id is sent, so the
 * profile returned depends on the socket session alone.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Profiles
{
    /// <summary>
    /// Params of "getAuthProfile".
    /// </summary>
    internal sealed class GetAuthProfileParameters
    {
        public GetAuthProfileParameters(
            string language,
            string sdkName)
        {
            Language = language;
            SdkName = sdkName;
        }

        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
