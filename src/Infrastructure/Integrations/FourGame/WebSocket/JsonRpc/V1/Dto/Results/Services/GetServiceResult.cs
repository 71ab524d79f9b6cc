namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services
{
    /// <summary>
    /// A game service and its display name.
    /// </summary>
    internal sealed class GetServiceResult
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
