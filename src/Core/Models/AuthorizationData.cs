/*
 * Bundles what one authorization attempt needs. Credentials, game, device and session data are
 * fixed at construction, while Guard and Proxy can be replaced later.
 */
using Authorization.Core.Versions;

namespace Authorization.Core.Models
{
    internal sealed class AuthorizationData
    {
        public AuthorizationCredentialsData Credentials { get; }
        public AuthorizationGameData Game { get; }
        public AuthorizationDeviceData Device { get; }
        public AuthorizationSessionData Session { get; }
        public AuthorizationGuardData Guard { get; set; }
        public AuthorizationProxyData Proxy { get; set; }
        public AuthorizationVersion Version { get; }

        public AuthorizationData(
            AuthorizationCredentialsData credentials,
            AuthorizationGameData game,
            AuthorizationDeviceData device,
            AuthorizationSessionData session)
        {
            Credentials = credentials;

            Game = game;
            Device = device;
            Session = session;

            // Guard starts as an empty object rather than null, so Guard.Method can be read before
            // any guard input is set.
            Guard = new AuthorizationGuardData();
            // The version is derived from the credentials once, here.
            Version = AuthorizationVersionParser.Parse(credentials);
        }
    }
}
