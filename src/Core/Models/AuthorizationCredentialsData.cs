/*
 * Immutable login and password pair, passed to AuthorizationVersionParser.Parse when
 * AuthorizationData is built.
 */
namespace Authorization.Core.Models
{
    internal sealed class AuthorizationCredentialsData
    {
        public string Login { get; }
        public string Password { get; }

        public AuthorizationCredentialsData(string login, string password)
        {
            Login = login;
            Password = password;
        }
    }
}
