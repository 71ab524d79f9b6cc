namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Connect
{
    /// <summary>
    /// Server check of an access token in the V2 flow.
    /// </summary>
    internal sealed class TokenIntrospectData
    {
        public TokenIntrospectData(
            string lang,
            string token,
            bool secure)
        {
            Lang = lang;
            Token = token;
            Secure = secure;
        }

        public string Lang { get; }
        public string Token { get; }
        public bool Secure { get; }
    }
}
