// Stand-in for the Proxy.Diagnostics.Toolkit library, which no package registry serves: only the members this program calls.

using Proxy.Diagnostics.Toolkit.Enums;

namespace Proxy.Diagnostics.Toolkit.Models
{
    /// <summary>
    /// The outcome of a proxy check.
    /// </summary>
    public sealed class ProxyDiagnosticResult
    {
        private ProxyDiagnosticResult(bool success, ProxyDiagnosticError? error, ProxyDiagnosticProtocol? detectedProtocol)
        {
            Success = success;
            Error = error;
            DetectedProtocol = detectedProtocol;
        }

        public bool Success { get; }

        /// <summary>
        /// Why the check failed; null on success.
        /// </summary>
        public ProxyDiagnosticError? Error { get; }

        /// <summary>
        /// The protocol the proxy was seen to speak; null when it could not be told.
        /// </summary>
        public ProxyDiagnosticProtocol? DetectedProtocol { get; }

        public static ProxyDiagnosticResult Succeeded(ProxyDiagnosticProtocol protocol)
        {
            return new ProxyDiagnosticResult(true, null, protocol);
        }

        public static ProxyDiagnosticResult Failed(ProxyDiagnosticError error, ProxyDiagnosticProtocol? detectedProtocol)
        {
            return new ProxyDiagnosticResult(false, error, detectedProtocol);
        }
    }
}
