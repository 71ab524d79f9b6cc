/*
 * Carries the agreement id as a long, the same type AcceptLicenseParameters sends when accepting
 * it.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Errors
{
    /// <summary>
    /// Data of "license.agreement.not.accepted".
    /// </summary>
    internal sealed class AcceptedLicenseRequiredErrorData
    {
        public long LicenseAgreementId { get; set; }
    }
}
