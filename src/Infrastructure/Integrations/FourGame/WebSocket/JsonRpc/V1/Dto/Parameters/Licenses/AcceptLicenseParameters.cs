/*
 * Immutable params of acceptLicense, naming the master account and the agreement it accepts.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Licenses
{
    /// <summary>
    /// Params of "acceptLicense".
    /// </summary>
    internal sealed class AcceptLicenseParameters
    {
        public AcceptLicenseParameters(
            string masterId,
            long acceptedLicenseAgreementId,
            string language,
            string sdkName)
        {
            MasterId = masterId;
            AcceptedLicenseAgreementId = acceptedLicenseAgreementId;
            Language = language;
            SdkName = sdkName;
        }

        public string MasterId { get; }

        /// <summary>
        /// A long, the same type as LicenseAgreementId in AcceptedLicenseRequiredErrorData, so the
        /// id carries over without conversion.
        /// </summary>
        public long AcceptedLicenseAgreementId { get; }

        [JsonPropertyName("lang")]
        public string Language { get; }

        public string SdkName { get; }
    }
}
