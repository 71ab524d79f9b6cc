using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.ConsoleResponse.Models
{
    /// <summary>
    /// The game login and one-time password printed when a sign-in completes.
    /// </summary>
    internal sealed class CredentialsResponse
    {
        [JsonPropertyName("login")]
        public string Login { get; set; }

        [JsonPropertyName("password")]
        public string Password { get; set; }
    }
}
