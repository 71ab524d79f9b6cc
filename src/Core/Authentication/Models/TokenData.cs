namespace Authorization.Core.Authentication.Models
{
    /// <summary>
    /// Access and refresh tokens of one login, as issued by the server and kept in storage.
    /// </summary>
    internal sealed class TokenData
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
