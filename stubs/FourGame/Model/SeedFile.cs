// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Model
{
    /// <summary>The accounts file: the accounts and the game services.</summary>
    internal sealed class SeedFile
    {
        public List<Account> Accounts { get; set; } = [];
        public List<Service> Services { get; set; } = [];
    }
}
