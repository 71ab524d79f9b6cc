namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V1.Dto.Errors
{
    /// <summary>
    /// Body of a failed 4game REST call.
    /// </summary>
    internal sealed class FourGameErrorResponse
    {
        public FourGameError Error { get; set; }
    }
}
