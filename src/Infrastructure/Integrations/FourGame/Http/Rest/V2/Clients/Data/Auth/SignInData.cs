/*
 * Immutable input of the first e-mail sign-in step: the contact and its kind, plus the language;
 * its answer carries the sign-in token that SignInConfirmData later sends with the code.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth
{
    /// <summary>
    /// Starts e-mail sign-in for a contact.
    /// </summary>
    internal sealed class SignInData
    {
        public SignInData(
            string lang,
            string contact,
            string contactType)
        {
            Lang = lang;
            Contact = contact;
            ContactType = contactType;
        }

        public string Lang { get; }
        public string Contact { get; }
        public string ContactType { get; }
    }
}
