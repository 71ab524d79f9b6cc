namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.TrustedComputers
{
    /// <summary>
    /// A trusted computer of the account.
    /// </summary>
    internal sealed class TrustedComputerResult
    {
        public string Name { get; set; }
        public string HardwareId { get; set; }
    }
}
