/*
 * Reads and stores access and refresh tokens per login through JSON file storage. It also checks
 * whether a token is present and passes local JWT validation, without contacting the server.
 */
using Authorization.Core.Authentication.Models;
using Authorization.Infrastructure.Storages;
using Authorization.Infrastructure.Utilities;

namespace Authorization.Core.Authentication.Tokens
{
    internal sealed class TokenManager
    {
        public TokenData Read(string login)
        {
            return JsonFileStorage.Read<TokenData>(login);
        }

        public void Save(string login, TokenData tokenData)
        {
            // Only the two token fields are copied into the stored entry for this login.
            JsonFileStorage.Upsert<TokenData>(login, data =>
            {
                data.AccessToken = tokenData.AccessToken;
                data.RefreshToken = tokenData.RefreshToken;
            });
        }

        public bool HasAccessToken(TokenData tokenData)
        {
            // A null tokenData, a null token and a blank token all count as missing.
            return !string.IsNullOrWhiteSpace(tokenData?.AccessToken);
        }

        public bool HasRefreshToken(TokenData tokenData)
        {
            return !string.IsNullOrWhiteSpace(tokenData?.RefreshToken);
        }

        public bool IsAccessTokenValid(TokenData tokenData)
        {
            if (!HasAccessToken(tokenData))
            {
                return false;
            }

            // Validity is decided locally by JwtUtility, and only after the presence check has
            // passed.
            return JwtUtility.IsValid(tokenData.AccessToken);
        }
    }
}
