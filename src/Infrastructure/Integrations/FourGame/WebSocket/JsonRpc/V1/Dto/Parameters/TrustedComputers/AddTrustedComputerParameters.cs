using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.TrustedComputers
{
    /// <summary>
    /// Params of "addTrustedComputer"; the computer is the one the socket was opened for.
    /// </summary>
    internal sealed class AddTrustedComputerParameters
    {
        public AddTrustedComputerParameters(
            string masterId,
            string language,
            string sdkName)
        {
            MasterId = masterId;
            Language = language;
            SdkName = sdkName;
        }

        public string MasterId { get; }

        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
