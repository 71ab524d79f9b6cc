// Stand-in for the JsonRpc.Client.Toolkit library, which no package registry serves: only the members this program calls.

using System;
using System.Text.Json;

namespace JsonRpc.Client.Toolkit.Models
{
    /// <summary>
    /// The error object of a failed JSON-RPC call.
    /// </summary>
    public sealed class JsonRpcError
    {
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        public JsonRpcError(string code, string message, JsonElement? data)
        {
            Code = code;
            Message = message;
            Data = data;
        }

        public string Code { get; }

        public string Message { get; }

        /// <summary>
        /// The error's extra data, as sent; null when the server sent none.
        /// </summary>
        public JsonElement? Data { get; }

        /// <summary>
        /// Reads Data as T (web naming rules); false when there is no data or it does not fit T.
        /// </summary>
        public bool TryGetData<T>(out T data)
        {
            data = default;
            if (Data == null || Data.Value.ValueKind == JsonValueKind.Undefined || Data.Value.ValueKind == JsonValueKind.Null)
            {
                return false;
            }

            try
            {
                data = Data.Value.Deserialize<T>(SerializerOptions);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }
    }
}
