/*
 * Checks a JWT's expiry on the client with no network call, turning each decoding failure the
 * catch lists into false instead of an exception.
 */
using System;
using System.Text;
using System.Text.Json;

namespace Authorization.Infrastructure.Utilities
{
    internal static class JwtUtility
    {
        /// <summary>
        /// True for a readable JWT whose "exp" claim is still ahead; the signature is left to the
        /// server.
        /// </summary>
        public static bool IsValid(string token)
        {
            try
            {
                string[] parts = token.Split('.');

                if (parts.Length != 3)
                {
                    return false;
                }

                string payload = parts[1].Replace('-', '+').Replace('_', '/');
                // Base64url drops its padding, so it is restored here: a 22-character payload gets
                // (4 - 2) % 4 = 2 '=' and a 24-character one gets none.
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');

                using JsonDocument document =
                    JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));

                // A missing exp gives false; a non-number exp, an out-of-range one or a payload
                // that is not an object throws and is caught below.
                return document.RootElement.TryGetProperty("exp", out JsonElement exp) &&
                       DateTimeOffset.FromUnixTimeSeconds(exp.GetInt64()) > DateTimeOffset.UtcNow;
            }
            catch (Exception exception) when (exception is FormatException or JsonException or
                                                  InvalidOperationException or ArgumentException)
            {
                return false;
            }
        }
    }
}
