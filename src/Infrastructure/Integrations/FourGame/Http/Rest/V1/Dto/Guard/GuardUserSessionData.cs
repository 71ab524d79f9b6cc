namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Guard
{
    /// <summary>
    /// The activated guard session.
    /// </summary>
    internal sealed class GuardUserSessionData
    {
        public GuardUserSession UserSession { get; set; }
    }
}
