// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

using System;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace JsonRpc.Session.Toolkit.Interfaces
{
    /// <summary>
    /// A JSON-RPC 2.0 connection over one WebSocket.
    /// </summary>
    public interface IJsonRpcSession : IAsyncDisposable
    {
        /// <summary>
        /// Opens the WebSocket; false (after logging why) when the server cannot be reached or does not upgrade.
        /// </summary>
        Task<bool> ConnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Closes the WebSocket if it is open.
        /// </summary>
        Task DisconnectAsync(WebSocketCloseStatus closeStatus, string statusDescription);

        /// <summary>
        /// Sends one request and returns the answer with the same id, skipping any other message.
        /// Throws when the socket is not open or closes before the answer.
        /// </summary>
        Task<JsonElement> InvokeAsync(string method, object parameters, CancellationToken cancellationToken);
    }
}
