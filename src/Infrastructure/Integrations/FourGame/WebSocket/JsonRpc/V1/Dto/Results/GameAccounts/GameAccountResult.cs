namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts
{
    /// <summary>
    /// A game account of the master account on one service.
    /// </summary>
    internal sealed class GameAccountResult
    {
        public string MasterId { get; set; }
        public string Login { get; set; }
        public GameAccountBanResult Ban { get; set; }
    }
}
