/*
 * Sends the V2 token requests to the same launcher BFF endpoints as V1, and reuses the V1
 * TokenResponse. It differs from V1 in two ways: tokens come from an authorization-code grant
 * instead of a password, and the device headers are the V2 RequestHeadersData. Every call is a
 * form POST that goes through PostAsync.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Connect;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Endpoints;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Headers.Data;
using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients
{
    /// <summary>
    /// Token calls of the V2 flow on the launcher BFF.
    /// </summary>
    internal sealed class ConnectClient
    {
        /// <summary>
        /// The session is shared with AuthClient, so cookies set during the e-mail sign-in go out
        /// with these calls.
        /// </summary>
        private readonly HttpSession _httpSession;

        public ConnectClient(HttpSession httpSession)
        {
            _httpSession = httpSession;
        }

        public Task<RestResponse<TokenResponse>> AuthorizationCodeGrantSendAsync(AuthorizationCodeGrantData data, RequestHeadersData headers, CancellationToken cancellationToken)
        {
            // This sends only grant_type and code, with no password or secure flag.
            return PostAsync<TokenResponse>(LauncherBffEndpoints.ConnectToken(data.Lang), headers, cancellationToken, RestRequestSender.Form(
                ("grant_type", "authorization_code"), ("code", data.Code)));
        }

        public Task<RestResponse<TokenResponse>> TokenRefreshSendAsync(TokenRefreshData data, RequestHeadersData headers, CancellationToken cancellationToken)
        {
            // The form fields match the V1 refresh exactly; only the headers type differs.
            return PostAsync<TokenResponse>(LauncherBffEndpoints.ConnectToken(data.Lang), headers, cancellationToken, RestRequestSender.Form(
                ("grant_type", "refresh_token"), ("refresh_token", data.RefreshToken)));
        }

        public Task<RestResponse<JsonElement>> TokenIntrospectSendAsync(TokenIntrospectData data, RequestHeadersData headers, CancellationToken cancellationToken)
        {
            // Secure is sent as the literal text "true" or "false". The result stays a raw
            // JsonElement, which is default when the call fails.
            return PostAsync<JsonElement>(LauncherBffEndpoints.ConnectIntrospect(data.Lang), headers, cancellationToken, RestRequestSender.Form(
                ("token", data.Token), ("secure", data.Secure ? "true" : "false")));
        }

        private Task<RestResponse<T>> PostAsync<T>(Uri uri, RequestHeadersData headers, CancellationToken cancellationToken, HttpContent content)
        {
            // The headers are rebuilt from the V2 headers data on every call.
            return RestRequestSender.SendAsync<T>(_httpSession, HttpMethod.Post, uri, content, headers.ToHeaders(), cancellationToken);
        }
    }
}
