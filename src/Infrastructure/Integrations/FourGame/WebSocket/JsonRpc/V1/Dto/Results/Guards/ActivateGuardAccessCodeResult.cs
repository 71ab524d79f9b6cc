/*
 * Wraps the guard session that the server returns once the code is activated; UserSession holds
 * its id and code.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Results.Guards
{
    /// <summary>
    /// Result of "activateGuardAccessCode".
    /// </summary>
    internal sealed class ActivateGuardAccessCodeResult
    {
        public GuardUserSessionResult UserSession { get; set; }
    }
}
