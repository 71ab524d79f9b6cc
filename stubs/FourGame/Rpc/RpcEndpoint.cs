// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using FourGame.Rest;
using FourGame.State;

namespace FourGame.Rpc
{
    /// <summary>
    /// launcherbff socket: <c>GET /?token&amp;hardware-id&amp;launcher-id&amp;computer-name</c>
    /// upgraded to a WebSocket carrying JSON-RPC 2.0, one JSON object per text frame.
    /// </summary>
    internal static class RpcEndpoint
    {
        public static void Map(WebApplication app)
        {
            app.UseWebSockets();
            app.Map("/", Serve);
        }

        private static async Task<IResult> Serve(HttpContext context, Store store, TokenIssuer tokens)
        {
            IQueryCollection query = context.Request.Query;
            JsonObject claims = tokens.Validate(query["token"]);
            if (claims == null)
                return ApiError.Of(401, "auth.invalidtoken", "The token is expired, unknown or forged.");
            if (!context.WebSockets.IsWebSocketRequest)
                return Results.StatusCode(400);

            RpcMethods methods = new(store, tokens, store.FindByMasterId(Wire.Text(claims, "sub")),
                query["hardware-id"].ToString(), query["computer-name"].ToString());
            using WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
            CancellationToken cancel = context.RequestAborted;
            try
            {
                await Send(socket, "{\"notification\":\"invalidate\",\"params\":[]}", cancel);
                for (string text; (text = await Receive(socket, cancel)) != null;)
                    await Send(socket, Answer(store, methods, text).ToJsonString(Wire.Options), cancel);
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, cancel);
            }
            catch (Exception e) when (e is WebSocketException or OperationCanceledException)
            {
                // The client went away.
            }

            return Results.Empty;
        }

        private static JsonObject Answer(Store store, RpcMethods methods, string text)
        {
            JsonObject request = Wire.Parse(text);
            JsonObject answer = new() { ["jsonrpc"] = "2.0", ["id"] = request["id"]?.DeepClone() };
            try
            {
                lock (store.Sync)
                {
                    answer["result"] = methods.Invoke(Wire.Text(request, "method"), request["params"] as JsonObject ?? []);
                }
            }
            catch (RpcException e)
            {
                answer["error"] = new JsonObject
                {
                    ["code"] = e.Code,
                    ["message"] = e.Message,
                    ["data"] = Wire.Node(e.ErrorData ?? new { }),
                };
            }

            return answer;
        }

        /// <summary>Reads one whole text message; null once the client closes.</summary>
        private static async Task<string> Receive(WebSocket socket, CancellationToken cancel)
        {
            using MemoryStream message = new();
            byte[] buffer = new byte[8192];
            WebSocketReceiveResult result;
            do
            {
                result = await socket.ReceiveAsync(buffer, cancel);
                if (result.MessageType == WebSocketMessageType.Close)
                    return null;
                message.Write(buffer, 0, result.Count);
            }
            while (!result.EndOfMessage);
            return Encoding.UTF8.GetString(message.ToArray());
        }

        private static Task Send(WebSocket socket, string text, CancellationToken cancel)
        {
            return socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, cancel);
        }
    }
}
