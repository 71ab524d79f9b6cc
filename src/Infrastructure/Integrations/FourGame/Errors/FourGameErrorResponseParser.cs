/*
 * Turns a 4game error body, or its Data element, into a typed object. Both overloads send the
 * result through Check, so any null result fails the same way as malformed JSON. Either failure is
 * thrown as an ExceptionApp with InvalidServerResponse.
 */
using System.Text.Json;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;

namespace Authorization.Infrastructure.Integrations.FourGame.Errors
{
    /// <summary>
    /// Reads a 4game error body, or the data inside it; one that can't be read is reported as an
    /// invalid server response naming the operation.
    /// </summary>
    internal static class FourGameErrorResponseParser
    {
        /// <summary>
        /// The web defaults match property names case-insensitively, so a "code" key fills Code.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

        public static T Parse<T>(string rawContent, string operation)
        {
            try
            {
                // A null body becomes an empty string, which Deserialize rejects with a
                // JsonException. A body of literal null deserializes to null, and Check then
                // rejects it.
                return Check(JsonSerializer.Deserialize<T>(rawContent ?? string.Empty, Options), operation);
            }
            catch (JsonException exception)
            {
                throw Unreadable(operation, exception);
            }
        }

        public static T Parse<T>(JsonElement? data, string operation)
        {
            try
            {
                // A missing element yields default. Check rejects that for a reference type, but
                // for a value type T the default passes through.
                return Check(data is JsonElement element ? element.Deserialize<T>(Options) : default, operation);
            }
            catch (JsonException exception)
            {
                throw Unreadable(operation, exception);
            }
        }

        private static T Check<T>(T value, string operation)
        {
            // This path has no JsonException, so the thrown error has no inner exception.
            return value ?? throw Unreadable(operation, null);
        }

        private static ExceptionApp Unreadable(string operation, JsonException exception)
        {
            return new ExceptionApp(
                AuthorizationExceptionErrorCode.InvalidServerResponse,
                $"The server returned an unreadable {operation} error response.",
                exception);
        }
    }
}
