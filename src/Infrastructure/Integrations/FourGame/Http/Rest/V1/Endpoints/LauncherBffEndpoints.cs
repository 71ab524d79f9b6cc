using System;
using Authorization.Infrastructure.Builders;

namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Endpoints
{
    /// <summary>
    /// REST addresses of the launcher BFF, where both flows get and check their tokens.
    /// </summary>
    internal static class LauncherBffEndpoints
    {
        public static Uri BaseUri(string lang)
        {
            return FourGameUrl.Apply($"https://launcherbff.{lang}.4game.com/");
        }

        public static Uri ConnectToken(string lang)
        {
            return EndpointBuilder.Build(BaseUri(lang), ["connect", "token"]);
        }

        public static Uri ConnectIntrospect(string lang)
        {
            return EndpointBuilder.Build(BaseUri(lang), ["connect", "introspect"]);
        }
    }
}
