/*
 * Holds the three device identifiers of the V2 flow and turns them into HTTP header name/value
 * pairs for a request.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Headers.Data
{
    /// <summary>
    /// Device headers of the V2 flow.
    /// </summary>
    internal sealed class RequestHeadersData
    {
        public RequestHeadersData(
            string hardwareId,
            string launcherId,
            string computerName)
        {
            HardwareId = hardwareId;
            LauncherId = launcherId;
            ComputerName = computerName;
        }

        public string HardwareId { get; }
        public string LauncherId { get; }
        public string ComputerName { get; }

        /// <summary>
        /// Returns a new array on each call, always in the order Hardware-Id, Launcher-Id,
        /// Computer-Name; values go in as given, with no check for null or empty.
        /// </summary>
        public (string Name, string Value)[] ToHeaders()
        {
            return
            [
                ("Hardware-Id", HardwareId),
                ("Launcher-Id", LauncherId),
                ("Computer-Name", ComputerName)
            ];
        }
    }
}
