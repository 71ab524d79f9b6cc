/*
 * Immutable input that pairs the sign-in token of a started e-mail sign-in with the code the user
 * received, plus language and client id; all four values are set once in the constructor and are
 * only read afterwards.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth
{
    /// <summary>
    /// Confirms a sign-in token with the mailed code.
    /// </summary>
    internal sealed class SignInConfirmData
    {
        public SignInConfirmData(
            string lang,
            string signInToken,
            string code,
            string clientId)
        {
            Lang = lang;
            SignInToken = signInToken;
            Code = code;
            ClientId = clientId;
        }

        public string Lang { get; }
        public string SignInToken { get; }
        public string Code { get; }
        public string ClientId { get; }
    }
}
