namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Services
{
    /// <summary>
    /// Availability of the servers of one server list.
    /// </summary>
    internal sealed class GetServiceStatusResult
    {
        public string ServiceId { get; set; }
        public ServerStatusResult[] Servers { get; set; }
    }
}
