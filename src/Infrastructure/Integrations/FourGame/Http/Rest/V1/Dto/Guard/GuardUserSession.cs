namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Guard
{
    /// <summary>
    /// The session id and code the server echoes back.
    /// </summary>
    internal sealed class GuardUserSession
    {
        public string Id { get; set; }

        public string Code { get; set; }
    }
}
