/*
 * Immutable holder of the seven query values of an OAuth authorize GET;
 * OAuthClient.AuthorizeSendAsync turns each property into one name/value pair of the authorize
 * URI, so a value added here is only sent once it is added there too.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Clients.Data.Auth
{
    /// <summary>
    /// The query of an OAuth authorize request.
    /// </summary>
    internal sealed class OAuthAuthorizeData
    {
        public OAuthAuthorizeData(
            string lang,
            string redirectUri,
            string scope,
            string clientId,
            string responseType,
            string state,
            bool notMyComputer)
        {
            Lang = lang;
            RedirectUri = redirectUri;
            Scope = scope;
            ClientId = clientId;
            ResponseType = responseType;
            State = state;
            NotMyComputer = notMyComputer;
        }

        public string Lang { get; }
        public string RedirectUri { get; }
        public string Scope { get; }
        public string ClientId { get; }
        public string ResponseType { get; }
        public string State { get; }
        /// <summary>
        /// Sent as the literal lowercase string "true" or "false" under the query name
        /// notMyComputer; the six string values go through unchanged.
        /// </summary>
        public bool NotMyComputer { get; }
    }
}
