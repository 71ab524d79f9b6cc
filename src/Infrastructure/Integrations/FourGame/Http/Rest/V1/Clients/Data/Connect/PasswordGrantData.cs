namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Connect
{
    /// <summary>
    /// Password grant of the V1 flow; Lang picks the regional host.
    /// </summary>
    internal sealed class PasswordGrantData
    {
        public PasswordGrantData(
            string lang,
            string password,
            string login,
            bool secure)
        {
            Lang = lang;
            Password = password;
            Login = login;
            Secure = secure;
        }

        public string Lang { get; }
        public string Password { get; }
        public string Login { get; }
        public bool Secure { get; }
    }
}
