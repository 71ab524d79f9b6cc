// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Model
{
    /// <summary>A computer the account trusts.</summary>
    internal sealed class TrustedComputer
    {
        public string Name { get; set; }
        public string HardwareId { get; set; }
    }
}
