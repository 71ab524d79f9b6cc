namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Guard
{
    /// <summary>
    /// Answer of a guard code activation.
    /// </summary>
    internal sealed class GuardAccessCodesActivateResponse
    {
        public GuardUserSessionData Data { get; set; }
    }
}
