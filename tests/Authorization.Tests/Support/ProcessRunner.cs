using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Authorization.Tests.Support
{
    /// <summary>
    /// Runs the built program as a user runs it, and finds the built projects of the repository.
    /// </summary>
    internal static class ProcessRunner
    {
        /// <summary>
        /// The built DLL of a project folder such as "src" or "stubs/FourGame", in the
        /// configuration these tests were built in.
        /// </summary>
        public static string BuiltDll(string projectFolder, string assemblyName)
        {
            string testBin = AppContext.BaseDirectory;
            string configuration = new DirectoryInfo(testBin.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            string root = testBin;

            while (!File.Exists(Path.Combine(root, "src", "Authorization.csproj")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }

            return Path.Combine(root, projectFolder, "bin", configuration, "net10.0", assemblyName + ".dll");
        }

        /// <summary>
        /// Runs the program with its own local application data folder and returns the one line it
        /// printed, parsed, with its exit code.
        /// </summary>
        public static (JsonElement Line, int ExitCode) RunProgram(
            string fourGameUrl,
            string dataHome,
            params string[] args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add(BuiltDll("src", "Authorization"));
            args.ToList().ForEach(startInfo.ArgumentList.Add);
            startInfo.Environment["FOURGAME_URL"] = fourGameUrl;
            startInfo.Environment["XDG_DATA_HOME"] = dataHome;

            using Process process = Process.Start(startInfo);
            string output = process.StandardOutput.ReadToEnd();
            process.StandardError.ReadToEnd();

            if (!process.WaitForExit(120_000))
            {
                process.Kill(true);
                throw new TimeoutException("The program did not end.");
            }

            string[] lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length != 1)
            {
                throw new InvalidDataException($"Expected one line, got: {output}");
            }

            return (JsonDocument.Parse(lines[0]).RootElement.Clone(), process.ExitCode);
        }

        public static string NewDataHome()
        {
            string path = Path.Combine(Path.GetTempPath(), "authorization-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
