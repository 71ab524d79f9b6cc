/*
 * Groups the seven JSON-RPC method clients of the game socket so that callers reach them from one
 * object. The constructor builds every client eagerly from the single session it is given, and
 * each client only keeps that reference. None of them opens or closes the session, so setting up
 * and tearing down the connection is left to whoever created it.
 */
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Clients;
using JsonRpc.Session.Toolkit.Interfaces;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.Clients
{
    /// <summary>
    /// The JSON-RPC clients of the game session, all calling through one socket session.
    /// </summary>
    internal sealed class FourGameClients
    {
        public FourGameClients(IJsonRpcSession jsonRpcSession)
        {
            Guard = new GuardClient(jsonRpcSession);
            GameAuth = new GameAuthClient(jsonRpcSession);
            GameAccount = new GameAccountClient(jsonRpcSession);
            License = new LicenseClient(jsonRpcSession);
            TrustedComputer = new TrustedComputerClient(jsonRpcSession);
            Profile = new ProfileClient(jsonRpcSession);
            Service = new ServiceClient(jsonRpcSession);
        }

        public GuardClient Guard { get; }
        public GameAuthClient GameAuth { get; }
        public GameAccountClient GameAccount { get; }
        public LicenseClient License { get; }
        public TrustedComputerClient TrustedComputer { get; }
        public ProfileClient Profile { get; }
        public ServiceClient Service { get; }
    }
}
