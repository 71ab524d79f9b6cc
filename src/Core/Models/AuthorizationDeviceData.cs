/*
 * Immutable holder for the computer name, hardware id and launcher id of the device being
 * authorized; all three are set once by the constructor.
 */
namespace Authorization.Core.Models
{
    internal sealed class AuthorizationDeviceData
    {
        public string ComputerName { get; }
        public string HardwareId { get; }
        public string LauncherId { get; }

        public AuthorizationDeviceData(
            string computerName,
            string hardwareId,
            string launcherId)
        {
            ComputerName = computerName;
            HardwareId = hardwareId;
            LauncherId = launcherId;
        }
    }
}
