/*
 * Builds one HTTP request, adds the given headers, sends it through the shared session, and packs
 * the outcome into a RestResponse. Form and Json build the request bodies the clients pass in. The
 * body is always read as text, so RawContent is there for error parsing even when Content stays
 * default.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Models;
using Http.Session.Toolkit;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest
{
    /// <summary>
    /// Sends one request through the HTTP session. Any status below 400 counts as success, so a
    /// redirect is an answer too.
    /// </summary>
    internal static class RestRequestSender
    {
        private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

        public static async Task<RestResponse<T>> SendAsync<T>(
            HttpSession httpSession,
            HttpMethod method,
            Uri uri,
            HttpContent content,
            IEnumerable<(string Name, string Value)> headers,
            CancellationToken cancellationToken)
        {
            using HttpRequestMessage request = new HttpRequestMessage(method, uri) { Content = content };

            foreach ((string name, string value) in headers)
            {
                // A name the request header collection can't take, such as a content header, makes
                // this return false and is skipped.
                request.Headers.TryAddWithoutValidation(name, value);
            }

            using HttpResponseMessage response = await httpSession.SendAsync(request, cancellationToken);

            string rawContent = await response.Content.ReadAsStringAsync(cancellationToken);
            // For example, 302 counts as success and 404 does not.
            bool isSuccess = (int)response.StatusCode < 400;
            Uri location = response.Headers.Location;

            return new RestResponse<T>(
                isSuccess,
                isSuccess && rawContent.Length > 0 ? JsonSerializer.Deserialize<T>(rawContent, Options) : default,
                rawContent,
                location == null || location.IsAbsoluteUri ? location : new Uri(uri, location));
        }

        /// <summary>
        /// Pairs keep their order, and a repeated name is sent once for each pair.
        /// </summary>
        public static HttpContent Form(params (string Name, string Value)[] fields)
        {
            List<KeyValuePair<string, string>> pairs = new();

            foreach ((string name, string value) in fields)
            {
                pairs.Add(new KeyValuePair<string, string>(name, value));
            }

            return new FormUrlEncodedContent(pairs);
        }

        /// <summary>
        /// Serialized with the same web defaults, so C# property names go out camelCase; the
        /// anonymous objects the clients pass are already camelCase.
        /// </summary>
        public static HttpContent Json(object value)
        {
            return new StringContent(JsonSerializer.Serialize(value, Options), System.Text.Encoding.UTF8, "application/json");
        }
    }
}
