using System.Text.Json;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors
{
    /// <summary>
    /// Error code, description and the data that goes with the code.
    /// </summary>
    internal sealed class FourGameError
    {
        public string Code { get; set; }

        public string Description { get; set; }

        public JsonElement? Data { get; set; }
    }
}
