// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Model
{
    /// <summary>A server of a game service.</summary>
    internal sealed class Server
    {
        public string Id { get; set; }
        public bool IsAvailable { get; set; }
    }
}
