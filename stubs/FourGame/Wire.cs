// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FourGame
{
    /// <summary>JSON settings and field reading shared by the REST and the socket side.</summary>
    internal static class Wire
    {
        /// <summary>camelCase names, case-insensitive reading, comments allowed (the accounts file).</summary>
        public static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>Parses a JSON object, or gives an empty one for anything else.</summary>
        public static JsonObject Parse(string text)
        {
            try
            {
                return JsonNode.Parse(text) as JsonObject ?? [];
            }
            catch (JsonException)
            {
                return [];
            }
        }

        /// <summary>A field as text (a string as it is, a number or bool as written), or null.</summary>
        public static string Text(JsonObject obj, string name)
        {
            return obj?[name] is JsonValue value ? value.ToString() : null;
        }

        /// <summary>Turns any value into a JSON node.</summary>
        public static JsonNode Node(object value)
        {
            return JsonSerializer.SerializeToNode(value, Options);
        }
    }
}
