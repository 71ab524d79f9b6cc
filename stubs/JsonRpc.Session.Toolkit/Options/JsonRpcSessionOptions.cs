// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

using JsonRpc.Session.Toolkit.Logs;
using JsonRpc.Session.Toolkit.Options.Proxy;
using System;

namespace JsonRpc.Session.Toolkit.Options
{
    /// <summary>
    /// Where and how a JSON-RPC session connects.
    /// </summary>
    public sealed class JsonRpcSessionOptions
    {
        /// <param name="endpoint">The ws:// or wss:// address of the server.</param>
        public JsonRpcSessionOptions(Uri endpoint)
        {
            Endpoint = endpoint;
        }

        public Uri Endpoint { get; }

        /// <summary>
        /// The proxy to connect through; null for a direct connection.
        /// </summary>
        public ProxyOptions Proxy { get; set; }

        /// <summary>
        /// Kept for the program's settings; this stand-in never reconnects.
        /// </summary>
        public bool AutoReconnect { get; set; }

        /// <summary>
        /// Receives a log for each connect, disconnect and failure; null to receive none.
        /// </summary>
        public Action<JsonRpcSessionLog> LogHandler { get; set; }
    }
}
