using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.ConsoleResponse.Models
{
    /// <summary>
    /// An error code name and its message.
    /// </summary>
    internal sealed class ErrorResponse
    {
        [JsonPropertyName("error")]
        public string Error { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }
    }
}
