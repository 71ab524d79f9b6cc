/*
 * Starts the built FourGame server as a child dotnet process on a free loopback port and keeps
 * every line it writes to standard output. The constructor blocks until the port accepts
 * connections, so tests can use Url at once. MailedCode scans the captured lines for the "mail to
 * <login>: " prefix to recover codes. Dispose kills the whole process tree.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Authorization.Tests.Support
{
    /// <summary>
    /// The 4game stand-in under stubs/FourGame, started on a free loopback port; it keeps every
    /// code it "mails".
    /// </summary>
    public sealed class FourGameServer : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Filled by the output event on another thread, hence the concurrent queue; lines are
        /// never removed, so earlier codes stay in it.
        /// </summary>
        private readonly ConcurrentQueue<string> _lines = new();

        public FourGameServer()
        {
            Port = FreePort();
            Url = $"http://127.0.0.1:{Port}";

            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add(ProcessRunner.BuiltDll("stubs/FourGame", "FourGame"));
            startInfo.ArgumentList.Add("--urls");
            startInfo.ArgumentList.Add(Url);

            _process = Process.Start(startInfo);
            // The handler is attached before BeginOutputReadLine starts reading, and a null Data
            // marks the end of the stream and is skipped.
            _process.OutputDataReceived += (_, e) =>
            {
                if (e.Data != null)
                {
                    _lines.Enqueue(e.Data);
                }
            };
            _process.BeginOutputReadLine();

            WaitUntilListening(Port);
        }

        public int Port { get; }
        public string Url { get; }

        /// <summary>
        /// The last code mailed to the login.
        /// </summary>
        public string MailedCode(string login)
        {
            string prefix = $"mail to {login}: ";

            // Polls up to 50 times at 100 ms, about five seconds, because the mail line may arrive
            // after the run that caused it; if none appears, Last throws
            // InvalidOperationException.
            for (int attempt = 0; attempt < 50 && !_lines.Any(line => line.StartsWith(prefix, StringComparison.Ordinal)); attempt++)
            {
                Thread.Sleep(100);
            }

            // Last picks the newest match, so after a second code for the same login the newer one
            // is returned.
            return _lines.Last(line => line.StartsWith(prefix, StringComparison.Ordinal)).Substring(prefix.Length);
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree started from the dotnet host.
            _process.Kill(true);
            _process.Dispose();
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void WaitUntilListening(int port)
        {
            // Up to 300 tries 100 ms apart, about 30 seconds: a refused connection throws
            // SocketException and the loop retries, while the first accepted connection returns.
            for (int attempt = 0; attempt < 300; attempt++)
            {
                try
                {
                    using TcpClient client = new TcpClient("127.0.0.1", port);
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            throw new TimeoutException($"Nothing listens on port {port}.");
        }
    }
}
