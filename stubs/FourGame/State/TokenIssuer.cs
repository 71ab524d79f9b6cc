// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using FourGame.Model;

namespace FourGame.State
{
    /// <summary>
    /// Issues and checks access tokens: HS256 JWTs signed with a key made at start, known only
    /// while this process lives.
    /// </summary>
    internal sealed class TokenIssuer
    {
        private static readonly string Header = Base64Url.EncodeToString("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8);

        private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
        private readonly HashSet<string> _issued = [];
        private readonly Store _store;
        private readonly int _lifetime;

        public TokenIssuer(Store store, int lifetimeSeconds)
        {
            _store = store;
            _lifetime = lifetimeSeconds;
        }

        /// <summary>
        /// Issues an access token and a refresh token for the account, noting whether the
        /// hardware is trusted now; gives the token response body.
        /// </summary>
        public object Issue(Account account, string hardwareId)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            JsonObject claims = new()
            {
                ["sub"] = account.MasterId,
                ["email"] = account.Login,
                ["iat"] = now,
                ["exp"] = now + _lifetime,
                ["trusted"] = _store.IsTrusted(account, hardwareId),
                ["jti"] = Store.NewOpaque(),
            };
            string unsigned = Header + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(claims.ToJsonString()));
            string token = unsigned + "." + Base64Url.EncodeToString(Sign(unsigned));
            lock (_issued)
            {
                _issued.Add(token);
            }

            return new
            {
                access_token = token,
                refresh_token = _store.NewRefreshToken(account),
                token_type = "Bearer",
                expires_in = Math.Max(0, _lifetime),
            };
        }

        /// <summary>Gives the claims of a live token issued here, or null for an expired, unknown or forged one.</summary>
        public JsonObject Validate(string token)
        {
            if (string.IsNullOrEmpty(token))
                return null;
            lock (_issued)
            {
                if (!_issued.Contains(token))
                    return null;
            }

            string[] parts = token.Split('.');
            if (parts.Length != 3 || !Base64Url.IsValid(parts[2]) || !Base64Url.IsValid(parts[1]))
                return null;
            if (!CryptographicOperations.FixedTimeEquals(Sign(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2])))
                return null;

            JsonObject claims = Wire.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
            long exp = claims["exp"]?.GetValue<long>() ?? 0;
            return exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
        }

        private byte[] Sign(string unsigned)
        {
            return HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(unsigned));
        }
    }
}
