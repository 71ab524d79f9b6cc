/*
 * Main registers the embedded-assembly resolver, then blocks on RunAsync, which parses the
 * arguments, maps them into an AuthorizationData and hands that to AuthorizationCore. Exit code 0
 * means the sign-in finished; 1 means the command line was rejected or an exception escaped, and
 * each of those cases passes an error code and message to ConsoleResponseWriter.Error.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Authorization.Core;
using Authorization.Core.Guards;
using Authorization.Core.Models;
using Authorization.Core.Proxy.Parsers;
using Authorization.Infrastructure.Assemblies;
using Authorization.Infrastructure.CommandLine;
using Authorization.Infrastructure.CommandLine.Models;
using Authorization.Infrastructure.CommandLine.Schema;
using Authorization.Infrastructure.ConsoleResponse;
using Authorization.Infrastructure.Exceptions;
using Authorization.Infrastructure.Exceptions.Enums;

namespace Authorization
{
    /// <summary>
    /// One run, one step of a sign-in: reads the command line, runs the sign-in and ends with one
    /// JSON line on standard output.
    /// </summary>
    internal static class Program
    {
        public static int Main(string[] args)
        {
            // The toolkit libraries are embedded, so the resolver comes before any of their types
            // is touched.
            EmbeddedAssemblyResolver.Instance.Register();

            return RunAsync(args).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Kept as a separate, non-inlined method so the JIT compiles it, and loads the types it
        /// names, only when Main calls it after Register has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<int> RunAsync(string[] args)
        {
            CommandLineResult commandLine = CommandLineParser.Parse(args);

            // A rejected command line ends the run with exit code 1 before any sign-in work
            // starts.
            if (!commandLine.IsSuccess)
            {
                ConsoleResponseWriter.Error(commandLine.ErrorCode.ToString(), "The command line is not valid.");
                return 1;
            }

            try
            {
                // The token is never cancelled, so the call runs until the sign-in completes or
                // throws.
                await new AuthorizationCore().ExecuteAsync(CreateAuthorizationData(commandLine.Data), CancellationToken.None);

                return 0;
            }
            catch (ExceptionApp exception)
            {
                ConsoleResponseWriter.Error(exception.ErrorCode.ToString(), exception.Message);
            }
            catch (Exception exception)
            {
                // Any other exception is reported as InternalError with its own message, so every
                // failure still yields a code.
                ConsoleResponseWriter.Error(AuthorizationExceptionErrorCode.InternalError.ToString(), exception.Message);
            }

            return 1;
        }

        /// <summary>
        /// Called inside RunAsync's try, so an exception from these parsers is reported like any
        /// sign-in failure rather than escaping Main.
        /// </summary>
        private static AuthorizationData CreateAuthorizationData(CommandLineData data)
        {
            AuthorizationData authorizationData = new AuthorizationData(
                new AuthorizationCredentialsData(data.Login, data.Password),
                new AuthorizationGameData(data.Game),
                new AuthorizationDeviceData(data.Computer, data.Hardware, data.Launcher),
                new AuthorizationSessionData(data.SessionId, data.SessionToken));

            authorizationData.Guard = new AuthorizationGuardData
            {
                Code = data.GuardCode,
                SessionId = data.GuardSession,
                Method = GuardMethodParser.Parse(data.GuardCode, data.GuardSession, data.GuardMethod)
            };
            authorizationData.Proxy = ProxyDataParser.Parse(data.Proxy);

            return authorizationData;
        }
    }
}
