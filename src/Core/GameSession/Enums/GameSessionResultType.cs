/*
 * Outcome of a game-session step; Completed is zero, the default.
 */
namespace Authorization.Core.GameSession.Enums
{
    internal enum GameSessionResultType
    {
        Completed,
        ContinuationRequired
    }
}
