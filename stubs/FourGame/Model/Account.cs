// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Json.Nodes;

namespace FourGame.Model
{
    /// <summary>A platform account and everything the stand-in knows of it.</summary>
    internal sealed class Account
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string MasterId { get; set; }
        public bool LoginGuard { get; set; }
        public bool ComputerGuard { get; set; }
        public List<TrustedComputer> TrustedComputers { get; set; } = [];

        /// <summary>The profile ban, echoed as it is, or null.</summary>
        public JsonObject Ban { get; set; }

        /// <summary>The account's state per service id.</summary>
        public Dictionary<string, AccountService> Services { get; set; } = [];
    }
}
