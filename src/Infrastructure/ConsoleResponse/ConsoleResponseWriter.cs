using System;
using System.Text.Json;
using Authorization.Infrastructure.ConsoleResponse.Models;

namespace Authorization.Infrastructure.ConsoleResponse
{
    /// <summary>
    /// Writes the one JSON line of a run to standard output and ends the process with it, so
    /// nothing runs after a response is written.
    /// </summary>
    internal static class ConsoleResponseWriter
    {
        public static void Credentials(string login, string password)
        {
            Write(new CredentialsResponse { Login = login, Password = password }, 0);
        }

        public static void Code(string value, string method)
        {
            Write(new CodeResponse { GuardSession = value, GuardMethod = method }, 0);
        }

        public static void Error(string errorCode, string message)
        {
            Write(new ErrorResponse { Error = errorCode, Message = message }, 1);
        }

        private static void Write<T>(T response, int exitCode)
        {
            Console.Out.WriteLine(JsonSerializer.Serialize(response));
            Console.Out.Flush();

            Environment.Exit(exitCode);
        }
    }
}
