// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using FourGame.Model;

namespace FourGame.State
{
    /// <summary>A guard session: a mailed code that lets one account in on one hardware.</summary>
    internal sealed class GuardSession
    {
        public string Id { get; init; }
        public Account Account { get; init; }

        /// <summary><c>login</c> or <c>addtrustedcomputer</c>.</summary>
        public string Method { get; init; }

        public string HardwareId { get; init; }
        public string Code { get; init; }
        public bool Activated { get; set; }
    }
}
