/*
 * Turns the language and the launcher's identity into the launcher BFF socket address, handing a
 * base URL and four named pairs to EndpointBuilder.Build.
 */
using System;
using Authorization.Infrastructure.Builders;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Endpoints
{
    /// <summary>
    /// The launcher BFF socket; the token and device travel in its query.
    /// </summary>
    internal static class LauncherBffEndpoints
    {
        public static Uri WebSocket(
            string language,
            string accessToken,
            string hardwareId,
            string launcherId,
            string computerName)
        {
            return EndpointBuilder.Build(
                FourGameUrl.Apply($"wss://launcherbff.{language}.4game.com/"),
                parameters:
                [
                    ("token", accessToken),
                    ("hardware-id", hardwareId),
                    ("launcher-id", launcherId),
                    ("computer-name", computerName)
                ]);
        }
    }
}
