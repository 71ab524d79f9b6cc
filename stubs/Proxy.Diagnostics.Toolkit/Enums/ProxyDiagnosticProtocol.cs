// Stand-in for the Proxy.Diagnostics.Toolkit library, which no package registry serves: only the members this program calls.

namespace Proxy.Diagnostics.Toolkit.Enums
{
    /// <summary>
    /// The protocol a proxy is checked with, or was found to speak.
    /// </summary>
    public enum ProxyDiagnosticProtocol
    {
        Socks5,
        Http
    }
}
