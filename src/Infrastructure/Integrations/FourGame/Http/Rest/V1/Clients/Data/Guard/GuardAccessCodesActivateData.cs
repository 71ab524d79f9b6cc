/*
 * Lang selects the web BFF host for GuardClient's activation call, and SessionId and Code go into
 * its JSON body as sessionId and code.
 */
namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Clients.Data.Guard
{
    /// <summary>
    /// The mailed guard code for a guard session.
    /// </summary>
    internal sealed class GuardAccessCodesActivateData
    {
        public GuardAccessCodesActivateData(
            string lang,
            string sessionId,
            string code)
        {
            Lang = lang;
            SessionId = sessionId;
            Code = code;
        }

        public string Lang { get; }
        public string SessionId { get; }
        public string Code { get; }
    }
}
