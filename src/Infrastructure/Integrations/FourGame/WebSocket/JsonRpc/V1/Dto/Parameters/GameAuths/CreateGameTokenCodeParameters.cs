/*
 * Immutable params of createGameTokenCode: the access token, the account login and master id, the
 * partner ids on both sides, an auto-login flag, language and client type.
 */
using System.Text.Json.Serialization;

namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Parameters.GameAuths
{
    /// <summary>
    /// Params of "createGameTokenCode".
    /// </summary>
    internal sealed class CreateGameTokenCodeParameters
    {
        public CreateGameTokenCodeParameters(
            string accessToken,
            string fromPartnerId,
            bool isAutoLogin,
            string login,
            string masterId,
            string toPartnerId,
            string language,
            string clientType)
        {
            AccessToken = accessToken;
            FromPartnerId = fromPartnerId;
            IsAutoLogin = isAutoLogin;
            Login = login;
            MasterId = masterId;
            ToPartnerId = toPartnerId;
            Language = language;
            ClientType = clientType;
        }

        public string AccessToken { get; }

        public string FromPartnerId { get; }

        /// <summary>
        /// Serialized as a JSON boolean.
        /// </summary>
        public bool IsAutoLogin { get; }

        public string Login { get; }

        public string MasterId { get; }

        public string ToPartnerId { get; }

        /// <summary>
        /// Only this property is renamed, to "lang"; the other seven keep their property names,
        /// subject to the serializer's naming policy.
        /// </summary>
        [JsonPropertyName("lang")]
        public string Language { get; }

        public string ClientType { get; }
    }
}
