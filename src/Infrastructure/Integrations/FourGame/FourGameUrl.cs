using System;

namespace Authorization.Infrastructure.Integrations.FourGame
{
    /// <summary>
    /// The FOURGAME_URL setting: when set, its scheme, host and port replace those of every 4game
    /// address ("ws" or "wss" for the socket), so one local server can stand in for all of them.
    /// </summary>
    internal static class FourGameUrl
    {
        public static Uri Apply(string uri)
        {
            string setting = Environment.GetEnvironmentVariable("FOURGAME_URL");

            if (string.IsNullOrWhiteSpace(setting))
            {
                return new Uri(uri);
            }

            Uri target = new Uri(setting);
            UriBuilder builder = new UriBuilder(uri);
            bool secure = target.Scheme == Uri.UriSchemeHttps;

            builder.Scheme = builder.Scheme.StartsWith("ws", StringComparison.Ordinal)
                ? (secure ? Uri.UriSchemeWss : Uri.UriSchemeWs)
                : target.Scheme;
            builder.Host = target.Host;
            builder.Port = target.Port;

            return builder.Uri;
        }
    }
}
