// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Model
{
    /// <summary>A game service and its servers.</summary>
    internal sealed class Service
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<Server> Servers { get; set; } = [];
    }
}
