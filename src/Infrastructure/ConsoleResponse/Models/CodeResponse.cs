using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.ConsoleResponse.Models
{
    /// <summary>
    /// The guard session and method the caller sends back, with the mailed code, on the next run.
    /// </summary>
    internal sealed class CodeResponse
    {
        [JsonPropertyName("guardSession")]
        public string GuardSession { get; set; }

        [JsonPropertyName("guardMethod")]
        public string GuardMethod { get; set; }
    }
}
