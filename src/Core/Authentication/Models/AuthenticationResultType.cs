/*
 * Tells whether a sign-in finished with tokens or awaits a guard code.
 */
namespace Authorization.Core.Authentication.Models
{
    internal enum AuthenticationResultType
    {
        Completed,
        ContinuationRequired
    }
}
