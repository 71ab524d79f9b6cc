/*
 * Lang selects the regional launcher BFF host, and RefreshToken is sent as the refresh_token form
 * field.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Connect
{
    /// <summary>
    /// Refresh grant of the V1 flow.
    /// </summary>
    internal sealed class TokenRefreshData
    {
        public TokenRefreshData(
            string lang,
            string refreshToken)
        {
            Lang = lang;
            RefreshToken = refreshToken;
        }

        public string Lang { get; }
        public string RefreshToken { get; }
    }
}
