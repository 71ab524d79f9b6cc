using System;
using System.Threading.Tasks;
using Authorization.Core.GameSession.Models;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.Licenses;

namespace Authorization.Core.GameSession.Operations
{
    /// <summary>
    /// Accepts a given license agreement for a master id through the license client, throwing on
    /// any failure.
    /// </summary>
    internal sealed class EnsureLicenseAccepted
    {
        public async Task ExecuteAsync(
            GameSessionContext context,
            string masterId,
            long licenseAgreementId)
        {
            // Zero or negative ids are rejected with InvalidOperationException before any request
            // is sent.
            if (licenseAgreementId <= 0)
            {
                throw new InvalidOperationException(
                    "License agreement ID is required.");
            }

            Core.Models.AuthorizationData authorizationData =
                context.AuthorizationData;

            AcceptLicenseParameters parameters =
                new AcceptLicenseParameters(
                    masterId: masterId,
                    acceptedLicenseAgreementId: licenseAgreementId,
                    language: authorizationData.Game.Lang,
                    sdkName: "Forgame");

            var response =
                await context.FourGameClients.License.AcceptLicenseInvokeAsync(
                    parameters,
                    context.CancellationToken);

            // Success ends the operation with nothing to return. Any error response, whatever its
            // code, becomes LicenseAcceptanceFailed.
            if (response.IsSuccess)
            {
                return;
            }

            throw new ExceptionApp(
                AuthorizationExceptionErrorCode.LicenseAcceptanceFailed,
                "Unable to accept the license agreement.");
        }
    }
}
