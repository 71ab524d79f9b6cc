using System;
using System.Collections.Generic;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Errors
{
    /// <summary>
    /// Data of "gameauth.accountbanned": the reason by language and the end of the ban.
    /// </summary>
    internal sealed class AccountBannedErrorData
    {
        public Dictionary<string, string> Reason { get; set; }
        public DateTime Until { get; set; }
    }
}
