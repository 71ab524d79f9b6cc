using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Auth
{
    /// <summary>
    /// The sign-in token a mailed code confirms.
    /// </summary>
    internal sealed class SignInResponseData
    {
        [JsonPropertyName("signinToken")]
        public string SignInToken { get; set; }
    }
}
