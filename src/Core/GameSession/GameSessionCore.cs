/*
 * Runs one game-session pass that ends either with game login credentials or with a request for a
 * guard code. ExecuteAsync opens a session context from the authorization and token data, reads
 * the master id, and then branches on the guard method held in AuthorizationData. With no guard
 * input it makes sure the computer is trusted, and with a guard code it confirms that code first.
 * Whenever the trusted-computer step reports Added, the session is closed, tokens are refreshed
 * and a new context is opened before the game account and token code are requested. Whatever
 * context is still held when the method leaves is disposed in the finally block.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Core.Authentication.Tokens;
using Authorization.Core.GameSession.Enums;
using Authorization.Core.GameSession.Factories;
using Authorization.Core.GameSession.Models;
using Authorization.Core.GameSession.Operations;
using Authorization.Core.Guards;
using Authorization.Core.Models;
using Authorization.Infrastructure.ConsoleResponse;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Authorization.Core.GameSession
{
    internal sealed class GameSessionCore
    {
        // =====================================
        // FIELDS
        // =====================================
        private readonly GameSessionFactory _gameSessionFactory;
        private readonly GetMasterId _getMasterId;
        private readonly ConfirmGuard _confirmGuard;
        private readonly EnsureTrustedComputer _ensureTrustedComputer;
        private readonly EnsureGameAccount _ensureGameAccount;
        private readonly EnsureCreateGameTokenCode _ensureCreateGameTokenCode;
        private readonly AccessTokenRefreshService _accessTokenRefreshService;



        // =====================================
        // CONSTRUCTOR
        // =====================================
        public GameSessionCore()
        {
            // Every operation object is built here and reused by all ExecuteAsync calls on the
            // same instance; none is passed in from outside.
            _gameSessionFactory = new GameSessionFactory();
            _getMasterId = new GetMasterId();
            _confirmGuard = new ConfirmGuard();
            _ensureTrustedComputer = new EnsureTrustedComputer();
            _ensureGameAccount = new EnsureGameAccount();
            _ensureCreateGameTokenCode = new EnsureCreateGameTokenCode();
            _accessTokenRefreshService = new AccessTokenRefreshService();
        }



        // =====================================
        // METHODS
        // =====================================
        public async Task<GameSessionResult> ExecuteAsync(
            AuthorizationData authorizationData,
            TokenData tokenData,
            CancellationToken cancellationToken)
        {
            // Starting at null lets the finally block tell whether there is anything to dispose,
            // including when CreateAsync itself throws.
            GameSessionContext context = null;
            try
            {
                context = await _gameSessionFactory.CreateAsync(
                    authorizationData,
                    tokenData,
                    cancellationToken);

                // The master id is read once from the first context and reused after any reconnect
                // below.
                string masterId = await _getMasterId.ExecuteAsync(context);

                // Login, and any value other than Unknown and AddTrustedComputer, falls to the
                // default case and throws.
                switch (authorizationData.Guard.Method)
                {
                    case GuardMethod.Unknown:
                        TrustedComputerResult trustedComputer = await _ensureTrustedComputer.ExecuteAsync(
                            context,
                            masterId);

                        // When a guard is needed, the session is disconnected here and disposed by
                        // the finally block. The guard session is written out with the method
                        // string "addtrustedcomputer", which GuardMethodParser maps to
                        // AddTrustedComputer, and the caller is told to continue later.
                        if (trustedComputer.Status == TrustedComputerStatus.GuardRequired)
                        {
                            await context.DisconnectAsync();
                            ConsoleResponseWriter.Code(trustedComputer.GuardSession, "addtrustedcomputer");
                            return GameSessionResult.ContinuationRequired();
                        }

                        // A newly added trusted computer needs fresh tokens, so the old session is
                        // closed before refreshing. Any other status keeps the current context.
                        if (trustedComputer.Status == TrustedComputerStatus.Added)
                        {
                            await DisposeSessionAsync(context);
                            // Clearing context keeps the finally block from disposing the closed
                            // session again if the refresh or the new CreateAsync throws.
                            context = null;

                            // The refreshed tokenData replaces the parameter value and feeds the
                            // new context.
                            tokenData = await _accessTokenRefreshService.RefreshAsync(
                                authorizationData,
                                tokenData,
                                cancellationToken);

                            context = await _gameSessionFactory.CreateAsync(
                                authorizationData,
                                tokenData,
                                cancellationToken);
                        }
                        break;

                    case GuardMethod.AddTrustedComputer:
                        // The guard code and session id are confirmed first. After that only the
                        // Added status is accepted, and any other status throws.
                        await _confirmGuard.ExecuteAsync(context);

                        TrustedComputerResult confirmedTrustedComputer = await _ensureTrustedComputer.ExecuteAsync(
                            context,
                            masterId);

                        if (confirmedTrustedComputer.Status != TrustedComputerStatus.Added)
                        {
                            throw new InvalidOperationException(
                                "Unexpected trusted computer status " +
                                $"'{confirmedTrustedComputer.Status}' after guard confirmation.");
                        }

                        // Same reconnect as the Added path above: close, clear, refresh tokens,
                        // reopen.
                        await DisposeSessionAsync(context);
                        context = null;

                        tokenData = await _accessTokenRefreshService.RefreshAsync(
                            authorizationData,
                            tokenData,
                            cancellationToken);

                        context = await _gameSessionFactory.CreateAsync(
                            authorizationData,
                            tokenData,
                            cancellationToken);
                        break;

                    default:
                        throw new InvalidOperationException(
                            $"Guard method '{authorizationData.Guard.Method}' " +
                            $"cannot be processed by {nameof(GameSessionCore)}.");
                }

                // From here on the context is either the original or the reopened one. The game
                // account read from it supplies the login and master id for the token code
                // request.
                Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAccounts.GameAccountResult gameAccountData = await _ensureGameAccount.ExecuteAsync(
                    context,
                    masterId);

                Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.GameAuths.CreateGameTokenCodeResult createGameTokenCode =
                    await _ensureCreateGameTokenCode.ExecuteAsync(
                        context,
                        gameAccountData);

                // The token code result's login and password become the returned credentials.
                CredentialData credentials = new CredentialData(
                    createGameTokenCode.Login,
                    createGameTokenCode.Password);

                // Disconnect on success; the finally block then disposes the context.
                await context.DisconnectAsync();

                return GameSessionResult.Completed(credentials);
            }
            finally
            {
                if (context != null)
                {
                    await context.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Closes a context in two steps. The finally makes DisposeAsync run even when
        /// DisconnectAsync throws, and a DisconnectAsync exception still propagates to the caller.
        /// </summary>
        private static async Task DisposeSessionAsync(
            GameSessionContext context)
        {
            try
            {
                await context.DisconnectAsync();
            }
            finally
            {
                await context.DisposeAsync();
            }
        }
    }
}
