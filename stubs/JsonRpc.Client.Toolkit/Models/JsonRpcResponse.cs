// Stand-in for the JsonRpc.Client.Toolkit library, which no package registry serves: only the members this program calls.

using System.Text.Json;

namespace JsonRpc.Client.Toolkit.Models
{
    /// <summary>
    /// The outcome of one JSON-RPC call: either a result or an error.
    /// </summary>
    public sealed class JsonRpcResponse<T>
    {
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private JsonRpcResponse(bool isSuccess, T result, JsonRpcError error)
        {
            IsSuccess = isSuccess;
            Result = result;
            Error = error;
        }

        public bool IsSuccess { get; }

        /// <summary>
        /// The call's result; default when the call failed.
        /// </summary>
        public T Result { get; }

        /// <summary>
        /// The server's error; null when the call succeeded.
        /// </summary>
        public JsonRpcError Error { get; }

        /// <summary>
        /// Reads a JSON-RPC answer object: its error, or its result as T (web naming rules).
        /// </summary>
        public static JsonRpcResponse<T> Parse(JsonElement root)
        {
            if (root.TryGetProperty("error", out JsonElement error) && error.ValueKind == JsonValueKind.Object)
            {
                string code = null;
                if (error.TryGetProperty("code", out JsonElement codeElement))
                {
                    code = codeElement.ValueKind == JsonValueKind.String ? codeElement.GetString() : codeElement.GetRawText();
                }

                string message = error.TryGetProperty("message", out JsonElement messageElement) && messageElement.ValueKind == JsonValueKind.String
                    ? messageElement.GetString()
                    : null;

                JsonElement? data = error.TryGetProperty("data", out JsonElement dataElement) ? dataElement.Clone() : null;

                return new JsonRpcResponse<T>(false, default, new JsonRpcError(code, message, data));
            }

            if (!root.TryGetProperty("result", out JsonElement result) || result.ValueKind == JsonValueKind.Null)
            {
                return new JsonRpcResponse<T>(true, default, null);
            }

            return new JsonRpcResponse<T>(true, result.Deserialize<T>(SerializerOptions), null);
        }
    }
}
