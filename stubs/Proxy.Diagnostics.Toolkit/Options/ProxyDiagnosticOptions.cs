// Stand-in for the Proxy.Diagnostics.Toolkit library, which no package registry serves: only the members this program calls.

using Proxy.Diagnostics.Toolkit.Enums;

namespace Proxy.Diagnostics.Toolkit.Options
{
    /// <summary>
    /// The proxy to check.
    /// </summary>
    public sealed class ProxyDiagnosticOptions
    {
        public ProxyDiagnosticProtocol Protocol { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Null or empty when the proxy is used without credentials.
        /// </summary>
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
