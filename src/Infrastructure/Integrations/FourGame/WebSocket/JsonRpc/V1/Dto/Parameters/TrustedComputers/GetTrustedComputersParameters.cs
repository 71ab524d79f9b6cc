/*
 * Immutable params of getTrustedComputers, which lists the computers of the given master account,
 * sent with language and SDK name.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.TrustedComputers
{
    /// <summary>
    /// Params of "getTrustedComputers".
    /// </summary>
    internal sealed class GetTrustedComputersParameters
    {
        public GetTrustedComputersParameters(
            string masterId,
            string language,
            string sdkName)
        {
            MasterId = masterId;
            Language = language;
            SdkName = sdkName;
        }

        /// <summary>
        /// The profile id returned by getAuthProfile serves as this master id.
        /// </summary>
        public string MasterId { get; }

        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
