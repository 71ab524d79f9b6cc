// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace JsonRpc.Session.Toolkit.Options.Proxy
{
    /// <summary>
    /// The user name and password a proxy server asks for.
    /// </summary>
    public sealed class ProxyCredentials
    {
        public ProxyCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }

        public string Password { get; }
    }
}
