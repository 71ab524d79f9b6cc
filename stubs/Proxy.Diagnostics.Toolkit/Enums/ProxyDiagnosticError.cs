// Stand-in for the Proxy.Diagnostics.Toolkit library, which no package registry serves: only the members this program calls.

namespace Proxy.Diagnostics.Toolkit.Enums
{
    /// <summary>
    /// Why a proxy check failed.
    /// </summary>
    public enum ProxyDiagnosticError
    {
        /// <summary>The proxy did not accept the TCP connection in time.</summary>
        ConnectionTimeout,

        /// <summary>The proxy's host refused the TCP connection.</summary>
        ConnectionRefused,

        /// <summary>The proxy's host could not be resolved or reached.</summary>
        NetworkUnreachable,

        /// <summary>The proxy speaks the other protocol (see DetectedProtocol).</summary>
        ProtocolMismatch,

        /// <summary>The proxy gave no answer from which its protocol could be told.</summary>
        ProtocolNotDetected,

        /// <summary>The proxy wants credentials and none were given.</summary>
        AuthenticationRequired,

        /// <summary>The SOCKS5 proxy accepts none of the offered authentication methods.</summary>
        AuthenticationMethodNotAccepted,

        /// <summary>The proxy rejected the given credentials.</summary>
        AuthenticationFailed,

        /// <summary>The proxy does not allow a connection to the target.</summary>
        TargetConnectionDenied,

        /// <summary>The proxy could not reach the target's network or host.</summary>
        TargetUnreachable,

        /// <summary>The target refused the proxy's connection.</summary>
        TargetConnectionRefused,

        /// <summary>The proxy answered something the protocol does not allow.</summary>
        InvalidProtocolResponse
    }
}
