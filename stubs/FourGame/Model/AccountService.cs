// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Json.Nodes;

namespace FourGame.Model
{
    /// <summary>An account's state on one game service.</summary>
    internal sealed class AccountService
    {
        public GameAccount GameAccount { get; set; }

        /// <summary>A game-auth ban <c>{"reason":{"ru","en"},"until"}</c>, or null.</summary>
        public JsonObject GameAuthBan { get; set; }

        /// <summary>The licence agreement ids the service requires of this account.</summary>
        public List<long> Licenses { get; set; } = [];
    }
}
