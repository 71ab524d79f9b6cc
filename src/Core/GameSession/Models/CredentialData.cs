/*
 * Immutable login and password pair carried by a completed GameSessionResult.
 */
namespace Authorization.Core.GameSession.Models
{
    internal sealed class CredentialData
    {
        /// <summary>
        /// Values are stored as given; null or empty strings are not rejected here.
        /// </summary>
        public CredentialData(
            string login,
            string password)
        {
            Login = login;
            Password = password;
        }

        public string Login { get; }
        public string Password { get; }
    }
}
