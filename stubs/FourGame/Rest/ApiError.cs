// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Rest
{
    /// <summary>The REST error body <c>{"error":{"code","description","data"}}</c>.</summary>
    internal static class ApiError
    {
        public static IResult Of(int status, string code, string description, object data = null)
        {
            return Results.Json(new { error = new { code, description, data = data ?? new { } } }, Wire.Options, statusCode: status);
        }
    }
}
