/*
 * Immutable session id and session token pair, both set once by the constructor and never changed
 * afterwards.
 */
namespace Authorization.Core.Models
{
    internal sealed class AuthorizationSessionData
    {
        public string SessionId { get; }
        public string SessionToken { get; }

        public AuthorizationSessionData(
            string sessionId,
            string sessionToken)
        {
            SessionId = sessionId;
            SessionToken = sessionToken;
        }
    }
}
