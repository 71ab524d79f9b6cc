namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Connect
{
    /// <summary>
    /// Trades the OAuth authorization code for tokens.
    /// </summary>
    internal sealed class AuthorizationCodeGrantData
    {
        public AuthorizationCodeGrantData(
            string lang,
            string code)
        {
            Lang = lang;
            Code = code;
        }

        public string Lang { get; }
        public string Code { get; }
    }
}
