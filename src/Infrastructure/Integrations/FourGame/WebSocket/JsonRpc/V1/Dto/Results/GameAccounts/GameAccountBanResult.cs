using System;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts
{
    /// <summary>
    /// A game account ban; its reason may be null.
    /// </summary>
    internal sealed class GameAccountBanResult
    {
        public string Reason { get; set; }
        public DateTime Until { get; set; }
    }
}
