// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace JsonRpc.Session.Toolkit.Options.Proxy
{
    /// <summary>
    /// The proxy a JSON-RPC session connects through.
    /// </summary>
    public sealed class ProxyOptions
    {
        /// <param name="credentials">Null when the proxy needs no authentication.</param>
        public ProxyOptions(ProxyProtocol protocol, string host, int port, ProxyCredentials credentials)
        {
            Protocol = protocol;
            Host = host;
            Port = port;
            Credentials = credentials;
        }

        public ProxyProtocol Protocol { get; }

        public string Host { get; }

        public int Port { get; }

        public ProxyCredentials Credentials { get; }
    }
}
