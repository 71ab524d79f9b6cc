namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Auth
{
    /// <summary>
    /// Answer of a started e-mail sign-in.
    /// </summary>
    internal sealed class SignInResponse
    {
        public SignInResponseData Data { get; set; }
    }
}
