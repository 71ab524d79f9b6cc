// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

using JsonRpc.Session.Toolkit.Interfaces;
using JsonRpc.Session.Toolkit.Logs;
using JsonRpc.Session.Toolkit.Options;
using JsonRpc.Session.Toolkit.Options.Proxy;
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace JsonRpc.Session.Toolkit
{
    /// <summary>
    /// A JSON-RPC 2.0 session over a ClientWebSocket. Calls are made one at a time; it never reconnects.
    /// </summary>
    internal sealed class JsonRpcSession : IJsonRpcSession
    {
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private readonly JsonRpcSessionOptions _options;
        private ClientWebSocket _socket;

        public JsonRpcSession(JsonRpcSessionOptions options)
        {
            _options = options;
        }

        public async Task<bool> ConnectAsync(CancellationToken cancellationToken)
        {
            if (_socket != null && _socket.State == WebSocketState.Open) return true;

            _socket?.Dispose();
            _socket = new ClientWebSocket();

            if (_options.Proxy != null)
            {
                _socket.Options.Proxy = CreateWebProxy(_options.Proxy);
            }

            try
            {
                await _socket.ConnectAsync(_options.Endpoint, cancellationToken);
            }
            catch (Exception exception) when (exception is WebSocketException || !cancellationToken.IsCancellationRequested)
            {
                Log($"Connection to {_options.Endpoint} failed: {exception.Message}");
                _socket.Dispose();
                _socket = null;
                return false;
            }

            Log($"Connected to {_options.Endpoint}.");
            return true;
        }

        public async Task DisconnectAsync(WebSocketCloseStatus closeStatus, string statusDescription)
        {
            if (_socket == null || (_socket.State != WebSocketState.Open && _socket.State != WebSocketState.CloseReceived)) return;

            try
            {
                await _socket.CloseAsync(closeStatus, statusDescription, CancellationToken.None);
                Log($"Disconnected from {_options.Endpoint}.");
            }
            catch (Exception exception) when (exception is WebSocketException || exception is IOException)
            {
                Log($"Disconnecting from {_options.Endpoint} failed: {exception.Message}");
            }
        }

        public async Task<JsonElement> InvokeAsync(string method, object parameters, CancellationToken cancellationToken)
        {
            if (_socket == null || _socket.State != WebSocketState.Open)
            {
                Log($"Call '{method}' failed: the session is not connected.");
                throw new InvalidOperationException("The JSON-RPC session is not connected.");
            }

            string id = Guid.NewGuid().ToString();

            try
            {
                await _socket.SendAsync(CreateRequest(id, method, parameters), WebSocketMessageType.Text, true, cancellationToken);

                while (true)
                {
                    byte[] message = await ReceiveTextAsync(cancellationToken);
                    if (message == null) continue;

                    using (JsonDocument document = TryParse(message))
                    {
                        if (document == null || !IsAnswerTo(document.RootElement, id)) continue;

                        return document.RootElement.Clone();
                    }
                }
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                Log($"Call '{method}' failed: {exception.Message}");
                throw;
            }
        }

        public ValueTask DisposeAsync()
        {
            _socket?.Dispose();
            _socket = null;
            return ValueTask.CompletedTask;
        }

        private static byte[] CreateRequest(string id, string method, object parameters)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                writer.WriteStartObject();
                writer.WriteString("jsonrpc", "2.0");
                writer.WriteString("id", id);
                writer.WriteString("method", method);
                writer.WritePropertyName("params");
                JsonSerializer.Serialize(writer, parameters, parameters?.GetType() ?? typeof(object), SerializerOptions);
                writer.WriteEndObject();
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Reads one whole message, joining its fragments; null for a binary message.
        /// </summary>
        private async Task<byte[]> ReceiveTextAsync(CancellationToken cancellationToken)
        {
            byte[] buffer = new byte[8192];
            using MemoryStream message = new MemoryStream();

            while (true)
            {
                WebSocketReceiveResult result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    throw new WebSocketException(WebSocketError.ConnectionClosedPrematurely, "The server closed the WebSocket before answering.");
                }

                message.Write(buffer, 0, result.Count);

                if (result.EndOfMessage)
                {
                    return result.MessageType == WebSocketMessageType.Text ? message.ToArray() : null;
                }
            }
        }

        private static JsonDocument TryParse(byte[] message)
        {
            try
            {
                return JsonDocument.Parse(message);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static bool IsAnswerTo(JsonElement root, string id)
        {
            return root.ValueKind == JsonValueKind.Object
                && root.TryGetProperty("id", out JsonElement answerId)
                && answerId.ValueKind == JsonValueKind.String
                && answerId.GetString() == id;
        }

        private static WebProxy CreateWebProxy(ProxyOptions proxy)
        {
            string scheme = proxy.Protocol == ProxyProtocol.Socks5 ? "socks5" : "http";
            WebProxy webProxy = new WebProxy($"{scheme}://{proxy.Host}:{proxy.Port}");

            if (proxy.Credentials != null)
            {
                webProxy.Credentials = new NetworkCredential(proxy.Credentials.Username, proxy.Credentials.Password);
            }

            return webProxy;
        }

        private void Log(string message)
        {
            _options.LogHandler?.Invoke(new JsonRpcSessionLog(message));
        }
    }
}
