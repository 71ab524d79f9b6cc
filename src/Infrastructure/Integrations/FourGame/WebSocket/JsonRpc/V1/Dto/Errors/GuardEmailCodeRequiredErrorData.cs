namespace Authorization.Infrastructure.Integrations.FourGame.WebSocket.JsonRpc.V1.Dto.Errors
{
    /// <summary>
    /// Data of "guard.emailcoderequired": the guard session the mailed code belongs to.
    /// </summary>
    internal sealed class GuardEmailCodeRequiredErrorData
    {
        public string SessionId { get; set; }
    }
}
