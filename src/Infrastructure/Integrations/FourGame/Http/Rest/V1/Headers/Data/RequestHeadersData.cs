/*
 * Carries the five values sent as headers on every V1 request. They go out through ToHeaders, and
 * RestRequestSender adds each one without format checks.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Headers.Data
{
    /// <summary>
    /// Device headers of the V1 flow, which also carry the launcher session.
    /// </summary>
    internal sealed class RequestHeadersData
    {
        public RequestHeadersData(
            string hardwareId,
            string launcherId,
            string computerName,
            string sessionId,
            string sessionToken)
        {
            HardwareId = hardwareId;
            LauncherId = launcherId;
            ComputerName = computerName;
            SessionId = sessionId;
            SessionToken = sessionToken;
        }

        public string HardwareId { get; }
        public string LauncherId { get; }
        public string ComputerName { get; }
        public string SessionId { get; }
        public string SessionToken { get; }

        public (string Name, string Value)[] ToHeaders()
        {
            // The header names are fixed as written here and go out in this order. A value is
            // passed on exactly as it was given.
            return
            [
                ("Hardware-Id", HardwareId),
                ("Launcher-Id", LauncherId),
                ("Computer-Name", ComputerName),
                ("Session-Id", SessionId),
                ("Session-Token", SessionToken)
            ];
        }
    }
}
