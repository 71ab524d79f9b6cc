namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors.Data
{
    /// <summary>
    /// Data of "guard.emailcoderequired": the guard session the mailed code belongs to.
    /// </summary>
    internal sealed class GuardEmailCodeRequiredErrorData
    {
        public string SessionId { get; set; }
    }
}
