namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Profiles
{
    /// <summary>
    /// The signed-in profile: its id is the master id; any ban object blocks it.
    /// </summary>
    internal sealed class GetAuthProfileResult
    {
        public string Id { get; set; }
        public object Ban { get; set; }
    }
}
