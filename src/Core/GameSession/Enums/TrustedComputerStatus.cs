/*
 * Outcomes of a trusted-computer step; AlreadyTrusted is zero, the default.
 */
namespace Authorization.Core.GameSession.Enums
{
    internal enum TrustedComputerStatus
    {
        AlreadyTrusted,
        Added,
        GuardRequired
    }
}
