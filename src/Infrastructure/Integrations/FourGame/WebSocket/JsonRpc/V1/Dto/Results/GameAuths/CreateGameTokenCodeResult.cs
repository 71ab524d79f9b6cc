namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAuths
{
    /// <summary>
    /// The game login and its one-time password.
    /// </summary>
    internal sealed class CreateGameTokenCodeResult
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
