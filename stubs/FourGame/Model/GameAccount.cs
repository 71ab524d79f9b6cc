// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Json.Nodes;

namespace FourGame.Model
{
    /// <summary>A game account on one service.</summary>
    internal sealed class GameAccount
    {
        public string Login { get; set; }

        /// <summary>The ban <c>{"reason":string or null,"until"}</c>, or null.</summary>
        public JsonObject Ban { get; set; }
    }
}
