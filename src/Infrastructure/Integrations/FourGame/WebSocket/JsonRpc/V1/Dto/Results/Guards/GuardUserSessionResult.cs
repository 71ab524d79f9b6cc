namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Guards
{
    /// <summary>
    /// The session id and code the server echoes back.
    /// </summary>
    internal sealed class GuardUserSessionResult
    {
        public string Id { get; set; }
        public string Code { get; set; }
    }
}
