namespace Authorization.Core.Proxy.Enums
{
    /// <summary>
    /// Proxy kinds, given on the command line as "01" (SOCKS5) and "02" (HTTP).
    /// </summary>
    internal enum ProxyProtocol
    {
        Socks5,
        Http
    }
}
