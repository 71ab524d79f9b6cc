/*
 * Posts a mailed guard code to guard/accesscodes/activate on the web BFF. The address comes from
 * the V2 WebBffEndpoints, while the device headers are the V1 ones. The body is JSON, not a form.
 * A failed answer has no Content, and its RawContent is left for FourGameErrorResponseParser to
 * read.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Guard;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Guard;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Headers.Data;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints;
using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients
{
    /// <summary>
    /// Guard code activation of the V1 flow, served by the web BFF.
    /// </summary>
    internal sealed class GuardClient
    {
        private readonly HttpSession _httpSession;

        public GuardClient(HttpSession httpSession)
        {
            _httpSession = httpSession;
        }

        public Task<RestResponse<GuardAccessCodesActivateResponse>> GuardAccessCodesActivateSendAsync(GuardAccessCodesActivateData data, RequestHeadersData headers, CancellationToken cancellationToken)
        {
            // The JSON names come from the anonymous object, giving sessionId and code.
            return RestRequestSender.SendAsync<GuardAccessCodesActivateResponse>(
                _httpSession,
                HttpMethod.Post,
                WebBffEndpoints.Api(data.Lang, "guard", "accesscodes", "activate"),
                RestRequestSender.Json(new { sessionId = data.SessionId, code = data.Code }),
                headers.ToHeaders(),
                cancellationToken);
        }
    }
}
