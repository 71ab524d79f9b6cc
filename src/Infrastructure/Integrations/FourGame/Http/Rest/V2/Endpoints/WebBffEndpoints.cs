/*
 * Builds the web BFF URIs for a language: every address starts from BaseUri, whose host embeds the
 * language code and passes through FourGameUrl.Apply, before EndpointBuilder adds path segments
 * and, for authorize, the query pairs.
 */
using System;
using Authorization.Infrastructure.Builders;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Endpoints
{
    /// <summary>
    /// REST addresses of the web BFF: guard codes, e-mail sign-in and OAuth authorize.
    /// </summary>
    internal static class WebBffEndpoints
    {
        public static Uri BaseUri(string lang)
        {
            return FourGameUrl.Apply($"https://webbff.{lang}.4game.ru/");
        }

        public static Uri Api(string lang, params string[] path)
        {
            // Prepends "api", so Api(lang, "x", "y") asks EndpointBuilder for the path segments
            // api, x, y.
            return EndpointBuilder.Build(BaseUri(lang), ["api", .. path]);
        }

        public static Uri OAuthAuthorize(string lang, (string Name, string Value)[] parameters)
        {
            return EndpointBuilder.Build(BaseUri(lang), ["oauth", "authorize"], parameters);
        }
    }
}
