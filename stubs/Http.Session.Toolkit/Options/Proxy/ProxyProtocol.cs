// Stand-in for the Http.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace Http.Session.Toolkit.Options.Proxy
{
    /// <summary>
    /// The protocol spoken by a proxy server.
    /// </summary>
    public enum ProxyProtocol
    {
        Http,
        Socks5
    }
}
