namespace Authorization.Core.Authentication.Models
{
    /// <summary>
    /// Result of a sign-in: either completed with tokens, or waiting for a guard code with no
    /// tokens.
    /// </summary>
    internal sealed class AuthenticationResult
    {
        private AuthenticationResult(
            AuthenticationResultType type,
            TokenData? tokenData)
        {
            Type = type;
            TokenData = tokenData;
        }

        public AuthenticationResultType Type { get; }
        public TokenData? TokenData { get; }

        public static AuthenticationResult Completed(TokenData tokenData)
        {
            return new AuthenticationResult(AuthenticationResultType.Completed, tokenData);
        }

        public static AuthenticationResult ContinuationRequired()
        {
            return new AuthenticationResult(AuthenticationResultType.ContinuationRequired, null);
        }
    }
}
