using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Authorization.Infrastructure.Storages
{
    /// <summary>
    /// One JSON file under the user's local application data, holding an object per key.
    /// </summary>
    internal static class JsonFileStorage
    {
        private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create),
            "Authorization",
            "storage.json");

        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        public static T Read<T>(string key) where T : class
        {
            return Load()[key]?.Deserialize<T>(Options);
        }

        /// <summary>
        /// Applies the change to the stored value, or to a new one, and writes it back; stored
        /// fields that T does not have are kept.
        /// </summary>
        public static void Upsert<T>(string key, Action<T> update) where T : class, new()
        {
            JsonObject root = Load();
            JsonObject stored = root[key] as JsonObject ?? new JsonObject();
            T value = stored.Deserialize<T>(Options) ?? new T();

            update(value);

            foreach (var property in JsonSerializer.SerializeToNode(value, Options).AsObject())
            {
                stored[property.Key] = property.Value?.DeepClone();
            }

            if (stored.Parent == null)
            {
                root[key] = stored;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, root.ToJsonString());
        }

        private static JsonObject Load()
        {
            return File.Exists(FilePath)
                ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject()
                : new JsonObject();
        }
    }
}
