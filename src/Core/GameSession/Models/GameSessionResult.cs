/*
 * Outcome of a game-session step: either Completed with credentials or ContinuationRequired with
 * none. The static factories enforce that pairing; the public constructor does not.
 */
using System;
using Authorization.Core.GameSession.Enums;

namespace Authorization.Core.GameSession.Models
{
    internal sealed class GameSessionResult
    {
        public GameSessionResult(
            GameSessionResultType type,
            CredentialData? credentialData = null)
        {
            Type = type;
            CredentialData = credentialData;
        }

        public GameSessionResultType Type { get; }
        public CredentialData? CredentialData { get; }
        /// <summary>
        /// Throws ArgumentNullException on null, so a Completed result built here always carries
        /// credentials.
        /// </summary>
        public static GameSessionResult Completed(
            CredentialData credentialData)
        {
            if (credentialData == null)
            {
                throw new ArgumentNullException(nameof(credentialData));
            }

            return new GameSessionResult(
                GameSessionResultType.Completed,
                credentialData);
        }
        /// <summary>
        /// Builds a result with a null CredentialData, since no credentials exist yet.
        /// </summary>
        public static GameSessionResult ContinuationRequired()
        {
            return new GameSessionResult(GameSessionResultType.ContinuationRequired);
        }
    }
}
