/*
 * Result of EnsureTrustedComputer: a status plus, only for GuardRequired, the guard session id
 * returned by the service.
 */
using Authorization.Core.GameSession.Enums;

namespace Authorization.Core.GameSession.Models
{
    internal sealed class TrustedComputerResult
    {
        public TrustedComputerResult(
            TrustedComputerStatus status,
            string? guardSession = null)
        {
            Status = status;
            GuardSession = guardSession;
        }

        public TrustedComputerStatus Status { get; }
        public string? GuardSession { get; }
    }
}
