using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Clients
{
    /// <summary>
    /// The REST clients of both sign-in flows, all sending through one HTTP session and so sharing
    /// its cookies.
    /// </summary>
    internal sealed class FourGameClients
    {
        public FourGameClients(HttpSession httpSession)
        {
            this.httpSession = httpSession;
            ConnectV1 = new V1.Clients.ConnectClient(httpSession);
            GuardV1 = new V1.Clients.GuardClient(httpSession);
            ConnectV2 = new V2.Clients.ConnectClient(httpSession);
            AuthV2 = new V2.Clients.AuthClient(httpSession);
            OAuthV2 = new V2.Clients.OAuthClient(httpSession);
        }

        public HttpSession httpSession { get; }
        public V1.Clients.ConnectClient ConnectV1 { get; }
        public V1.Clients.GuardClient GuardV1 { get; }
        public V2.Clients.ConnectClient ConnectV2 { get; }
        public V2.Clients.AuthClient AuthV2 { get; }
        public V2.Clients.OAuthClient OAuthV2 { get; }
    }
}
