namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services
{
    /// <summary>
    /// Availability of one server.
    /// </summary>
    internal sealed class ServerStatusResult
    {
        public string Id { get; set; }
        public bool IsAvailable { get; set; }
    }
}
