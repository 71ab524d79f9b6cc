/*
 * Runs the program through real proxy processes against one shared game server fixture. Each test
 * starts its own proxy on a free port. Dispose kills that proxy's whole process tree, so no proxy
 * outlives its test. The program's JSON line and exit code are read through ProcessRunner.
 */
using Authorization.Tests.Support;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Authorization.Tests
{
    /// <summary>
    /// The proxy option end to end, through real proxies: microsocks (SOCKS5) and tinyproxy (HTTP).
    /// </summary>
    public sealed class ProxyTests : IClassFixture<FourGameServer>, IDisposable
    {
        private readonly FourGameServer _server;
        private readonly string _dataHome = ProcessRunner.NewDataHome();
        /// <summary>
        /// Holds only the latest proxy started; each test starts at most one.
        /// </summary>
        private Process _proxy;

        public ProxyTests(FourGameServer server)
        {
            _server = server;
        }

        private (JsonElement Line, int ExitCode) SignIn(string proxy)
        {
            return ProcessRunner.RunProgram(_server.Url, _dataHome, "silk-ru", "player@example.com", "secret",
                "--computer=HOME-PC", "--hardware=HW-HOME", "--launcher=L1", "--sessionId=S1", "--sessionToken=T1",
                $"--proxy={proxy}");
        }

        /// <summary>
        /// ErrorDataReceived fires on another thread, so every access to output, here and in the
        /// tests, locks on it. WaitUntilListening blocks until the proxy accepts connections on
        /// port, so SignIn never races its startup.
        /// </summary>
        private StringBuilder StartProxy(int port, string fileName, params string[] args)
        {
            StringBuilder output = new StringBuilder();
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, args) { RedirectStandardError = true, UseShellExecute = false };

            // microsocks logs each connection it makes to its standard error.
            _proxy = Process.Start(startInfo);
            _proxy.ErrorDataReceived += (_, e) =>
            {
                lock (output)
                {
                    output.AppendLine(e.Data);
                }
            };
            _proxy.BeginErrorReadLine();
            FourGameServer.WaitUntilListening(port);

            return output;
        }

        [Fact]
        public void SignIn_ThroughSocks5ProxyWithCredentials_PrintsCredentials()
        {
            int port = FourGameServer.FreePort();
            // This proxy requires the user name "user" and the password "pass".
            StringBuilder log = StartProxy(port, "microsocks", "-i", "127.0.0.1", "-p", port.ToString(), "-u", "user", "-P", "pass");

            var (line, exitCode) = SignIn($"01:127.0.0.1:{port}:user:pass");

            Assert.Equal(0, exitCode);
            Assert.Equal("player", line.GetProperty("login").GetString());
            lock (log)
            {
                // The proxy's log naming the server's port shows that the sign-in went through the
                // proxy and not straight to the server.
                Assert.Contains($"connected to 127.0.0.1:{_server.Port}", log.ToString());
            }
        }

        [Fact]
        public void SignIn_ThroughHttpProxy_PrintsCredentials()
        {
            int port = FourGameServer.FreePort();
            string folder = ProcessRunner.NewDataHome();
            string logFile = Path.Combine(folder, "tinyproxy.log");
            string config = Path.Combine(folder, "tinyproxy.conf");
            // ConnectPort allows CONNECT only to the server's port, and LogLevel Connect writes
            // each CONNECT to the log file that is checked below.
            File.WriteAllText(config, $"Port {port}\nListen 127.0.0.1\nAllow 127.0.0.1\nConnectPort {_server.Port}\n" +
                                      $"LogFile \"{logFile}\"\nLogLevel Connect\nMaxClients 20\n");
            StartProxy(port, "tinyproxy", "-d", "-c", config);

            // The two empty trailing fields mean no credentials, matching a proxy that asks for
            // none.
            var (line, exitCode) = SignIn($"02:127.0.0.1:{port}::");

            Assert.Equal(0, exitCode);
            Assert.Equal("player", line.GetProperty("login").GetString());
            Assert.Contains($"CONNECT 127.0.0.1:{_server.Port}", File.ReadAllText(logFile));
        }

        [Fact]
        public void Proxy_ThatFailsItsCheckOrIsMalformed_GivesItsErrorCode()
        {
            int port = FourGameServer.FreePort();
            StartProxy(port, "microsocks", "-i", "127.0.0.1", "-p", port.ToString(), "-u", "user", "-P", "pass");

            // The wrong password reaches the proxy and is refused there. A free port has nothing
            // listening, so the connection is refused. Port 70000 is above 65535, and a user name
            // with no password is rejected as well.
            Assert.Equal("AuthenticationFailed", SignIn($"01:127.0.0.1:{port}:user:wrong").Line.GetProperty("error").GetString());
            Assert.Equal("ConnectionRefused", SignIn($"01:127.0.0.1:{FourGameServer.FreePort()}::").Line.GetProperty("error").GetString());
            Assert.Equal("PortOutOfRange", SignIn("02:127.0.0.1:70000::").Line.GetProperty("error").GetString());
            Assert.Equal("PasswordMissing", SignIn($"01:127.0.0.1:{port}:user:").Line.GetProperty("error").GetString());
        }

        public void Dispose()
        {
            _proxy?.Kill(true);
            _proxy?.Dispose();
        }
    }
}
