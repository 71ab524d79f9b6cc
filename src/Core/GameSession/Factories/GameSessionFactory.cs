/*
 * Builds a connected GameSessionContext from authorization data and an access token. CreateAsync
 * checks the token, builds the WebSocket endpoint from the game language, the token and the device
 * fields, and builds session options with a SOCKS5 proxy from the proxy settings. It then creates
 * the JSON-RPC session, wraps it with the service clients, and connects. On success the caller
 * owns the returned context and must dispose it. On any failure after the session exists, the
 * session is disposed and the exception is rethrown.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Core.Authentication.Models;
using Authorization.Core.GameSession.Models;
using Authorization.Core.Models;
using Authorization.Core.Proxy.Factories;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.Clients;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Endpoints;
using JsonRpc.Session.Toolkit.Factories;
using JsonRpc.Session.Toolkit.Interfaces;
using JsonRpc.Session.Toolkit.Logs;
using JsonRpc.Session.Toolkit.Options;
using JsonRpc.Session.Toolkit.Options.Proxy;

namespace Authorization.Core.GameSession.Factories
{
    internal sealed class GameSessionFactory
    {
        private readonly JsonRpcSessionFactory _jsonRpcSessionFactory;
        private readonly ProxyOptionsFactory _proxyOptionsFactory;

        public GameSessionFactory()
        {
            _jsonRpcSessionFactory =
                new JsonRpcSessionFactory();

            _proxyOptionsFactory =
                new ProxyOptionsFactory();
        }

        public async Task<GameSessionContext> CreateAsync(
            Core.Models.AuthorizationData authorizationData,
            TokenData tokenData,
            CancellationToken cancellationToken)
        {
            // A null, empty or whitespace access token is rejected before any endpoint or network
            // work is done.
            if (string.IsNullOrWhiteSpace(tokenData.AccessToken))
            {
                throw new InvalidOperationException(
                    "Access token is required to create a game session.");
            }

            // The access token, hardware id, launcher id and computer name all travel in the
            // endpoint URI, so the service sees the device identity from the connection itself.
            Uri endpoint =
                LauncherBffEndpoints.WebSocket(
                    language: authorizationData.Game.Lang,
                    accessToken: tokenData.AccessToken,
                    hardwareId: authorizationData.Device.HardwareId,
                    launcherId: authorizationData.Device.LauncherId,
                    computerName: authorizationData.Device.ComputerName);

            // Options are built before the session exists, so a failure while creating the proxy
            // leaves nothing to dispose.
            JsonRpcSessionOptions options =
                await CreateSessionOptionsAsync(
                    endpoint,
                    authorizationData,
                    cancellationToken);

            IJsonRpcSession jsonRpcSession =
                await _jsonRpcSessionFactory.CreateAsync(options);

            // The context is created before connecting but is returned only after a successful
            // connect. Until then the catch block owns the session.
            try
            {
                FourGameClients fourGameClients =
                    new FourGameClients(jsonRpcSession);

                GameSessionContext context =
                    new GameSessionContext(
                        jsonRpcSession: jsonRpcSession,
                        fourGameClients: fourGameClients,
                        authorizationData: authorizationData,
                        tokenData: tokenData,
                        cancellationToken: cancellationToken);

                bool connected =
                    await jsonRpcSession.ConnectAsync(
                        cancellationToken);

                // ConnectAsync returning false is turned into an ExceptionApp with
                // GameSessionConnectionFailed, which the catch block below also handles by
                // disposing the session.
                if (!connected)
                {
                    throw new ExceptionApp(
                        AuthorizationExceptionErrorCode.GameSessionConnectionFailed,
                        "Unable to connect to the game service.");
                }

                return context;
            }
            catch
            {
                // Disposing here keeps a half-built session from leaking. The bare throw keeps the
                // original exception and its stack.
                await jsonRpcSession.DisposeAsync();
                throw;
            }
        }

        private async Task<JsonRpcSessionOptions> CreateSessionOptionsAsync(
            Uri endpoint,
            Core.Models.AuthorizationData authorizationData,
            CancellationToken cancellationToken)
        {
            // AutoReconnect is off, so a dropped connection ends the session rather than being
            // silently re-established. The LogHandler lambda has an empty body, so session log
            // messages are discarded.
            JsonRpcSessionOptions options = new JsonRpcSessionOptions(endpoint)
            {
                Proxy = await _proxyOptionsFactory.CreateSocks5Async(authorizationData.Game.Lang, authorizationData.Proxy, cancellationToken),
                AutoReconnect = false,
                LogHandler = message =>
                {
                }
            };

            return options;
        }
    }
}
