// Stand-in for the Proxy.Diagnostics.Toolkit library, which no package registry serves: only the members this program calls.

using Proxy.Diagnostics.Toolkit.Enums;
using Proxy.Diagnostics.Toolkit.Models;
using Proxy.Diagnostics.Toolkit.Options;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Proxy.Diagnostics.Toolkit
{
    /// <summary>
    /// Checks a proxy by connecting to it and asking it, with its own protocol's handshake, for a
    /// connection to a target; the connection is closed again right after the answer.
    /// </summary>
    public sealed class ProxyDiagnostic
    {
        /// <summary>
        /// How long the proxy may take to accept the connection, and then to give each answer.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Checks that the proxy described by options can reach host:port.
        /// </summary>
        public async Task<ProxyDiagnosticResult> CheckAsync(ProxyDiagnosticOptions options, string host, int port, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(options);
            ArgumentNullException.ThrowIfNull(host);

            (Socket socket, ProxyDiagnosticError? error) = await ConnectAsync(options, cancellationToken);
            if (socket == null) return ProxyDiagnosticResult.Failed(error.Value, null);

            using NetworkStream stream = new NetworkStream(socket, ownsSocket: true);
            try
            {
                return options.Protocol == ProxyDiagnosticProtocol.Socks5
                    ? await CheckSocks5Async(stream, options, host, port, cancellationToken)
                    : await CheckHttpAsync(stream, options, host, port, cancellationToken);
            }
            catch (Exception exception) when (exception is IOException || exception is TimeoutException)
            {
                return ProxyDiagnosticResult.Failed(ProxyDiagnosticError.InvalidProtocolResponse, options.Protocol);
            }
        }



        // =====================================
        // SOCKS5 (RFC 1928, RFC 1929)
        // =====================================
        private static async Task<ProxyDiagnosticResult> CheckSocks5Async(Stream stream, ProxyDiagnosticOptions options, string host, int port, CancellationToken cancellationToken)
        {
            bool hasCredentials = !string.IsNullOrEmpty(options.Username);
            byte[] reply = new byte[2];

            // Offers "no authentication", and "user name and password" (0x02) when there are credentials.
            await stream.WriteAsync(hasCredentials ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 }, cancellationToken);
            int read;
            try
            {
                read = await ReadAsync(stream, reply, 0, 2, cancellationToken);
            }
            catch (TimeoutException)
            {
                read = 0;
            }

            if (read == 0)
            {
                // A silent or closing proxy may be an HTTP proxy waiting for a whole request line.
                return await AnswersAsync(options, ProxyDiagnosticProtocol.Http, host, port, cancellationToken)
                    ? ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolMismatch, ProxyDiagnosticProtocol.Http)
                    : ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolNotDetected, null);
            }

            // "HT", as in "HTTP/1.1 400 Bad Request".
            if (read == 2 && reply[0] == (byte)'H' && reply[1] == (byte)'T')
            {
                return ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolMismatch, ProxyDiagnosticProtocol.Http);
            }

            if (read < 2 || reply[0] != 5) return ProxyDiagnosticResult.Failed(ProxyDiagnosticError.InvalidProtocolResponse, null);

            switch (reply[1])
            {
                case 0x00:
                    break;

                case 0x02:
                    if (!hasCredentials) return Socks5Failure(ProxyDiagnosticError.AuthenticationRequired);

                    await stream.WriteAsync(CreateSocks5Authentication(options.Username, options.Password ?? string.Empty), cancellationToken);
                    read = await ReadAsync(stream, reply, 0, 2, cancellationToken);
                    if (read < 2 || reply[1] != 0) return Socks5Failure(ProxyDiagnosticError.AuthenticationFailed);
                    break;

                case 0xFF:
                    return Socks5Failure(hasCredentials ? ProxyDiagnosticError.AuthenticationMethodNotAccepted : ProxyDiagnosticError.AuthenticationRequired);

                default:
                    return Socks5Failure(ProxyDiagnosticError.InvalidProtocolResponse);
            }

            await stream.WriteAsync(CreateSocks5Connect(host, port), cancellationToken);
            try
            {
                read = await ReadAsync(stream, reply, 0, 2, cancellationToken);
            }
            catch (TimeoutException)
            {
                // The proxy is still trying to reach the target.
                return Socks5Failure(ProxyDiagnosticError.TargetUnreachable);
            }

            if (read < 2 || reply[0] != 5) return Socks5Failure(ProxyDiagnosticError.InvalidProtocolResponse);

            switch (reply[1])
            {
                case 0x00: return ProxyDiagnosticResult.Succeeded(ProxyDiagnosticProtocol.Socks5);
                case 0x02: return Socks5Failure(ProxyDiagnosticError.TargetConnectionDenied);
                case 0x03:
                case 0x04: return Socks5Failure(ProxyDiagnosticError.TargetUnreachable);
                case 0x05: return Socks5Failure(ProxyDiagnosticError.TargetConnectionRefused);
                default: return Socks5Failure(ProxyDiagnosticError.InvalidProtocolResponse);
            }
        }

        private static ProxyDiagnosticResult Socks5Failure(ProxyDiagnosticError error)
        {
            return ProxyDiagnosticResult.Failed(error, ProxyDiagnosticProtocol.Socks5);
        }

        private static byte[] CreateSocks5Authentication(string username, string password)
        {
            byte[] user = Encoding.UTF8.GetBytes(username);
            byte[] pass = Encoding.UTF8.GetBytes(password);
            if (user.Length > 255 || pass.Length > 255) throw new ArgumentException("SOCKS5 user names and passwords are at most 255 bytes long.");

            byte[] message = new byte[3 + user.Length + pass.Length];
            message[0] = 1;
            message[1] = (byte)user.Length;
            user.CopyTo(message, 2);
            message[2 + user.Length] = (byte)pass.Length;
            pass.CopyTo(message, 3 + user.Length);
            return message;
        }

        /// <summary>
        /// A CONNECT request naming the target by IP address when host is one, else by domain name.
        /// </summary>
        private static byte[] CreateSocks5Connect(string host, int port)
        {
            byte[] address;
            byte addressType;

            if (IPAddress.TryParse(host, out IPAddress ip))
            {
                address = ip.GetAddressBytes();
                addressType = ip.AddressFamily == AddressFamily.InterNetworkV6 ? (byte)4 : (byte)1;
            }
            else
            {
                byte[] name = Encoding.ASCII.GetBytes(host);
                if (name.Length > 255) throw new ArgumentException("SOCKS5 domain names are at most 255 bytes long.", nameof(host));

                address = new byte[1 + name.Length];
                address[0] = (byte)name.Length;
                name.CopyTo(address, 1);
                addressType = 3;
            }

            byte[] message = new byte[6 + address.Length];
            message[0] = 5;
            message[1] = 1;
            message[2] = 0;
            message[3] = addressType;
            address.CopyTo(message, 4);
            message[4 + address.Length] = (byte)(port >> 8);
            message[5 + address.Length] = (byte)port;
            return message;
        }



        // =====================================
        // HTTP
        // =====================================
        private static async Task<ProxyDiagnosticResult> CheckHttpAsync(Stream stream, ProxyDiagnosticOptions options, string host, int port, CancellationToken cancellationToken)
        {
            bool hasCredentials = !string.IsNullOrEmpty(options.Username);

            await stream.WriteAsync(CreateHttpConnect(host, port, options), cancellationToken);

            byte[] line = new byte[1024];
            int read;
            try
            {
                read = await ReadAsync(stream, line, 0, 1, cancellationToken);
            }
            catch (TimeoutException)
            {
                // An HTTP proxy answers CONNECT only once it has reached the target, or given up.
                return HttpFailure(ProxyDiagnosticError.TargetUnreachable);
            }

            if (read == 0)
            {
                // A SOCKS5 proxy usually closes the connection on a request that does not start with its version.
                return await AnswersAsync(options, ProxyDiagnosticProtocol.Socks5, host, port, cancellationToken)
                    ? ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolMismatch, ProxyDiagnosticProtocol.Socks5)
                    : ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolNotDetected, null);
            }

            if (line[0] == 5) return ProxyDiagnosticResult.Failed(ProxyDiagnosticError.ProtocolMismatch, ProxyDiagnosticProtocol.Socks5);

            // Reads the rest of the status line, e.g. "HTTP/1.1 407 Proxy Authentication Required".
            while (read < line.Length && line[read - 1] != (byte)'\n')
            {
                if (await ReadAsync(stream, line, read, 1, cancellationToken) == 0) break;
                read++;
            }

            string[] status = Encoding.ASCII.GetString(line, 0, read).Split(' ', 3);
            if (!status[0].StartsWith("HTTP/", StringComparison.Ordinal) || status.Length < 2 || !int.TryParse(status[1].Trim(), out int code))
            {
                return ProxyDiagnosticResult.Failed(ProxyDiagnosticError.InvalidProtocolResponse, null);
            }

            switch (code)
            {
                case 200: return ProxyDiagnosticResult.Succeeded(ProxyDiagnosticProtocol.Http);
                case 403: return HttpFailure(ProxyDiagnosticError.TargetConnectionDenied);
                // Some proxies (tinyproxy) answer wrong credentials with 401 rather than 407.
                case 401:
                case 407: return HttpFailure(hasCredentials ? ProxyDiagnosticError.AuthenticationFailed : ProxyDiagnosticError.AuthenticationRequired);
                case 502: return HttpFailure(ProxyDiagnosticError.TargetConnectionRefused);
                case 504: return HttpFailure(ProxyDiagnosticError.TargetUnreachable);
                default: return HttpFailure(ProxyDiagnosticError.InvalidProtocolResponse);
            }
        }

        private static ProxyDiagnosticResult HttpFailure(ProxyDiagnosticError error)
        {
            return ProxyDiagnosticResult.Failed(error, ProxyDiagnosticProtocol.Http);
        }

        /// <param name="options">Its credentials, when given, are sent as Proxy-Authorization; null to send none.</param>
        private static byte[] CreateHttpConnect(string host, int port, ProxyDiagnosticOptions options)
        {
            string authority = (host.Contains(':') ? $"[{host}]" : host) + ":" + port;
            StringBuilder request = new StringBuilder()
                .Append("CONNECT ").Append(authority).Append(" HTTP/1.1\r\n")
                .Append("Host: ").Append(authority).Append("\r\n");

            if (options != null && !string.IsNullOrEmpty(options.Username))
            {
                string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(options.Username + ":" + options.Password));
                request.Append("Proxy-Authorization: Basic ").Append(token).Append("\r\n");
            }

            return Encoding.ASCII.GetBytes(request.Append("\r\n").ToString());
        }



        // =====================================
        // CONNECTION
        // =====================================
        private static async Task<(Socket Socket, ProxyDiagnosticError? Error)> ConnectAsync(ProxyDiagnosticOptions options, CancellationToken cancellationToken)
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeout.CancelAfter(Timeout);

            try
            {
                await socket.ConnectAsync(options.Host, options.Port, timeout.Token);
                return (socket, null);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                socket.Dispose();
                return (null, ProxyDiagnosticError.ConnectionTimeout);
            }
            catch (SocketException exception)
            {
                socket.Dispose();
                switch (exception.SocketErrorCode)
                {
                    case SocketError.ConnectionRefused:
                    case SocketError.ConnectionReset:
                        return (null, ProxyDiagnosticError.ConnectionRefused);
                    case SocketError.TimedOut:
                        return (null, ProxyDiagnosticError.ConnectionTimeout);
                    default:
                        return (null, ProxyDiagnosticError.NetworkUnreachable);
                }
            }
        }

        /// <summary>
        /// On a second connection, sends the opening of the given protocol and tells whether the
        /// proxy answers it in that protocol.
        /// </summary>
        private static async Task<bool> AnswersAsync(ProxyDiagnosticOptions options, ProxyDiagnosticProtocol protocol, string host, int port, CancellationToken cancellationToken)
        {
            (Socket socket, _) = await ConnectAsync(options, cancellationToken);
            if (socket == null) return false;

            using NetworkStream stream = new NetworkStream(socket, ownsSocket: true);
            byte[] reply = new byte[5];
            try
            {
                if (protocol == ProxyDiagnosticProtocol.Socks5)
                {
                    await stream.WriteAsync(new byte[] { 5, 1, 0 }, cancellationToken);
                    return await ReadAsync(stream, reply, 0, 2, cancellationToken) == 2 && reply[0] == 5;
                }

                await stream.WriteAsync(CreateHttpConnect(host, port, null), cancellationToken);
                return await ReadAsync(stream, reply, 0, 5, cancellationToken) == 5 && Encoding.ASCII.GetString(reply) == "HTTP/";
            }
            catch (Exception exception) when (exception is IOException || exception is TimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads count bytes, or fewer when the proxy closes the connection first; throws
        /// TimeoutException when the proxy keeps silent for too long.
        /// </summary>
        private static async Task<int> ReadAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeout.CancelAfter(Timeout);

            int total = 0;
            try
            {
                while (total < count)
                {
                    int read = await stream.ReadAsync(buffer.AsMemory(offset + total, count - total), timeout.Token);
                    if (read == 0) break;
                    total += read;
                }
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException("The proxy did not answer in time.");
            }
            catch (IOException)
            {
                // A reset connection counts as a closed one.
            }

            return total;
        }
    }
}
