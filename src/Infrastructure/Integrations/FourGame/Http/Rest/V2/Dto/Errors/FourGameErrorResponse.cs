namespace Authorization.Infrastructure.Integrations.FourGame.Http.Rest.V2.Dto.Errors
{
    /// <summary>
    /// Body of a failed 4game REST call in the V2 flow.
    /// </summary>
    internal sealed class FourGameErrorResponse
    {
        public V1.Dto.Errors.FourGameError Error { get; set; }
    }
}
