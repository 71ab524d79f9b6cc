using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Connect
{
    /// <summary>
    /// Tokens issued by /connect/token, in either flow.
    /// </summary>
    internal sealed class TokenResponse
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
