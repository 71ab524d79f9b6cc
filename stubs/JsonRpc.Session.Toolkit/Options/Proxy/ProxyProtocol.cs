// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace JsonRpc.Session.Toolkit.Options.Proxy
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
