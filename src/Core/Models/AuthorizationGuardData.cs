/*
 * Mutable guard input: ConfirmGuard reads Code and SessionId, and GameSessionCore branches on
 * Method.
 */
using Authorization.Core.Guards;

namespace Authorization.Core.Models
{
    internal sealed class AuthorizationGuardData
    {
        public string Code { get; set; }
        public string SessionId { get; set; }
        public GuardMethod Method { get; set; }
    }
}
