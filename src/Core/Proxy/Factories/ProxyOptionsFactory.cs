/*
 * Turns user proxy settings into proxy options for two session libraries, one for HTTP sessions
 * and one for JSON-RPC sessions. Both public methods follow the same order. A null settings object
 * returns null; otherwise the settings are validated, the proxy is tested against both regional
 * base hosts, and only then are the options built. Every failure surfaces as ExceptionApp: errors
 * already of that type pass through unchanged, and any other exception raised while building is
 * wrapped with the OptionsCreationFailed code. One ProxyDiagnostic instance is shared by all
 * checks made through the same factory.
 */
using Authorization.Core.Models;
using Authorization.Core.Proxy.Enums;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Endpoints;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints;
using Http.Session.Toolkit.Options.Proxy;
using Proxy.Diagnostics.Toolkit;
using Proxy.Diagnostics.Toolkit.Enums;
using Proxy.Diagnostics.Toolkit.Models;
using Proxy.Diagnostics.Toolkit.Options;
using System;
using System.Threading;
using System.Threading.Tasks;
using ProxyProtocol = Authorization.Core.Proxy.Enums.ProxyProtocol;

namespace Authorization.Core.Proxy.Factories
{
    internal sealed class ProxyOptionsFactory
    {
        // =====================================
        // FIELDS
        // =====================================
        private readonly ProxyDiagnostic _proxyDiagnostic = new ProxyDiagnostic();



        // =====================================
        // HTTP
        // =====================================
        public async Task<ProxyOptions> CreateHttpAsync(
            string lang,
            AuthorizationProxyData data,
            CancellationToken cancellationToken)
        {
            // Null settings mean no proxy, and the caller gets null instead of options.
            if (data == null) return null;

            // After this call Protocol and Port are known to be non-null, which makes the .Value
            // reads below valid.
            ValidateProxy(data);

            // MapDiagnosticProtocol runs outside the try block, so its UnsupportedProtocol
            // exception reaches the caller directly.
            ProxyDiagnosticOptions proxyOptions = new ProxyDiagnosticOptions
            {
                Protocol = MapDiagnosticProtocol(data.Protocol.Value),
                Host = data.Host,
                Port = data.Port.Value,
                Username = data.Username,
                Password = data.Password
            };

            // The reachability check runs before any options exist, so an unreachable proxy fails
            // here with the diagnostic's own error.
            await EnsureConnectivityAsync(
                lang,
                proxyOptions,
                cancellationToken);

            try
            {
                // Credentials are null when neither username nor password was given; validation
                // has already rejected a half-filled pair.
                ProxyCredentials credentials = CreateHttpCredentials(data);

                return new ProxyOptions(
                    MapHttpProtocol(data.Protocol.Value),
                    data.Host,
                    data.Port.Value,
                    credentials);
            }
            catch (ExceptionApp)
            {
                // Rethrowing keeps the specific error code, such as UnsupportedProtocol from the
                // mapper, instead of replacing it with OptionsCreationFailed.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception, for example from the options or credentials constructors,
                // is wrapped with the original kept as the inner exception.
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.OptionsCreationFailed,
                    "Failed to create proxy options.",
                    exception);
            }
        }



        // =====================================
        // SOCKS5
        // =====================================
        public async Task<JsonRpc.Session.Toolkit.Options.Proxy.ProxyOptions> CreateSocks5Async(
            string lang,
            AuthorizationProxyData data,
            CancellationToken cancellationToken)
        {
            // Follows the same flow as CreateHttpAsync, but the result is the JSON-RPC session
            // library's ProxyOptions type.
            if (data == null) return null;

            ValidateProxy(data);

            ProxyDiagnosticOptions proxyOptions = new ProxyDiagnosticOptions
            {
                Protocol = MapDiagnosticProtocol(data.Protocol.Value),
                Host = data.Host,
                Port = data.Port.Value,
                Username = data.Username,
                Password = data.Password
            };

            await EnsureConnectivityAsync(
                lang,
                proxyOptions,
                cancellationToken);

            try
            {
                JsonRpc.Session.Toolkit.Options.Proxy.ProxyCredentials credentials =
                    CreateSocks5Credentials(data);

                // Both Http and Socks5 settings are accepted here and mapped by MapSocks5Protocol.
                return new JsonRpc.Session.Toolkit.Options.Proxy.ProxyOptions(
                    MapSocks5Protocol(data.Protocol.Value),
                    data.Host,
                    data.Port.Value,
                    credentials);
            }
            catch (ExceptionApp)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.OptionsCreationFailed,
                    "Failed to create proxy options.",
                    exception);
            }
        }



        // =====================================
        // CONNECTIVITY
        // =====================================
        private async Task EnsureConnectivityAsync(
            string lang,
            ProxyDiagnosticOptions proxyOptions,
            CancellationToken cancellationToken)
        {
            // Both regional hosts must be reachable, at the host and port the clients use. For
            // lang "eu" these are launcherbff.eu.4game.com and webbff.eu.4game.ru on port 443,
            // unless FOURGAME_URL points them elsewhere.
            Uri[] hosts =
            {
                LauncherBffEndpoints.BaseUri(lang),
                WebBffEndpoints.BaseUri(lang)
            };

            // Hosts are checked one at a time in array order, and the first failed check throws,
            // so the second host is not checked when the first fails. Uri.Port gives the scheme's
            // default port when the URI has none.
            foreach (Uri host in hosts)
            {
                ProxyDiagnosticResult result = await _proxyDiagnostic.CheckAsync(
                    proxyOptions,
                    host.Host,
                    host.Port,
                    cancellationToken);

                if (!result.Success)
                {
                    throw ProxyDiagnosticExceptionFactory.Create(result);
                }
            }
        }



        // =====================================
        // VALIDATION
        // =====================================
        private static void ValidateProxy(AuthorizationProxyData data)
        {
            // Checks run in a fixed order and the first failing one throws, so settings with no
            // protocol and no host report only the missing protocol.
            if (data.Protocol == null)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.ProtocolMissing,
                    "Proxy protocol is required.");
            }

            // Enum.IsDefined rejects values cast from numbers that have no named member, e.g.
            // (ProxyProtocol)99.
            if (!Enum.IsDefined(typeof(ProxyProtocol), data.Protocol.Value))
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.UnsupportedProtocol,
                    $"Proxy protocol '{data.Protocol.Value}' is not supported.");
            }

            // Null, empty and whitespace-only hosts are all rejected.
            if (string.IsNullOrWhiteSpace(data.Host))
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.HostMissing,
                    "Proxy host is required.");
            }

            if (data.Port == null)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.PortMissing,
                    "Proxy port is required.");
            }

            // Port 0 or 70000 fails here; 1 and 65535 both pass.
            if (data.Port is < 1 or > 65535)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.PortOutOfRange,
                    "Proxy port must be between 1 and 65535.");
            }

            ValidateCredentials(data);
        }

        /// <summary>
        /// Username and password must come together or not at all. A username counts only when it
        /// is non-blank, while a password counts whenever it is non-null, so an empty-string
        /// password is accepted.
        /// </summary>
        private static void ValidateCredentials(AuthorizationProxyData data)
        {
            bool hasLogin = !string.IsNullOrWhiteSpace(data.Username);
            bool hasPassword = data.Password != null;

            if (!hasLogin && !hasPassword)
            {
                return;
            }

            // For example, username "  " with password "x" fails here with UsernameMissing.
            if (!hasLogin)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.UsernameMissing,
                    "Proxy username is required when proxy password is provided.");
            }

            if (!hasPassword)
            {
                throw new ExceptionApp(
                    ProxyExceptionErrorCode.PasswordMissing,
                    "Proxy password is required when proxy username is provided.");
            }
        }



        // =====================================
        // FACTORIES
        // =====================================
        private static ProxyCredentials CreateHttpCredentials(
            AuthorizationProxyData data)
        {
            // Uses the same presence rule as ValidateCredentials; after validation, a null return
            // means no credentials were given at all.
            bool hasLogin = !string.IsNullOrWhiteSpace(data.Username);
            bool hasPassword = data.Password != null;

            if (!hasLogin || !hasPassword)
            {
                return null;
            }

            return new ProxyCredentials(data.Username, data.Password);
        }

        private static JsonRpc.Session.Toolkit.Options.Proxy.ProxyCredentials CreateSocks5Credentials(
            AuthorizationProxyData data)
        {
            // Same rule as CreateHttpCredentials, building the JSON-RPC session library's
            // credentials type.
            bool hasLogin = !string.IsNullOrWhiteSpace(data.Username);
            bool hasPassword = data.Password != null;

            if (!hasLogin || !hasPassword)
            {
                return null;
            }

            return new JsonRpc.Session.Toolkit.Options.Proxy.ProxyCredentials(
                data.Username,
                data.Password);
        }



        // =====================================
        // MAPPERS
        // =====================================
        private static Http.Session.Toolkit.Options.Proxy.ProxyProtocol MapHttpProtocol(
            ProxyProtocol protocol)
        {
            // Translates the shared protocol enum into the HTTP session library's enum; a value
            // other than Http or Socks5 throws UnsupportedProtocol.
            switch (protocol)
            {
                case ProxyProtocol.Http:
                    return Http.Session.Toolkit.Options.Proxy.ProxyProtocol.Http;

                case ProxyProtocol.Socks5:
                    return Http.Session.Toolkit.Options.Proxy.ProxyProtocol.Socks5;

                default:
                    throw new ExceptionApp(
                        ProxyExceptionErrorCode.UnsupportedProtocol,
                        $"Proxy protocol '{protocol}' is not supported.");
            }
        }

        private static JsonRpc.Session.Toolkit.Options.Proxy.ProxyProtocol MapSocks5Protocol(
            ProxyProtocol protocol)
        {
            // Same translation for the JSON-RPC session library.
            switch (protocol)
            {
                case ProxyProtocol.Http:
                    return JsonRpc.Session.Toolkit.Options.Proxy.ProxyProtocol.Http;

                case ProxyProtocol.Socks5:
                    return JsonRpc.Session.Toolkit.Options.Proxy.ProxyProtocol.Socks5;

                default:
                    throw new ExceptionApp(
                        ProxyExceptionErrorCode.UnsupportedProtocol,
                        $"Proxy protocol '{protocol}' is not supported.");
            }
        }

        private static ProxyDiagnosticProtocol MapDiagnosticProtocol(
            ProxyProtocol protocol)
        {
            // Same translation for the diagnostic library used by EnsureConnectivityAsync.
            switch (protocol)
            {
                case ProxyProtocol.Http:
                    return ProxyDiagnosticProtocol.Http;

                case ProxyProtocol.Socks5:
                    return ProxyDiagnosticProtocol.Socks5;

                default:
                    throw new ExceptionApp(
                        ProxyExceptionErrorCode.UnsupportedProtocol,
                        $"Proxy protocol '{protocol}' is not supported.");
            }
        }
    }
}
