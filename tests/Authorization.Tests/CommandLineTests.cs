/*
 * Checks command-line handling at two levels. Whole runs of the program are checked by exit code
 * and by the "error" field of the single JSON line it prints. The command-line, proxy and guard
 * parsers are also called directly, so each rule is checked without starting a process.
 */
using Authorization.Core.Guards;
using Authorization.Core.Proxy.Enums;
using Authorization.Core.Proxy.Parsers;
using Authorization.Infrastructure.CommandLine;
using Authorization.Infrastructure.Exceptions.Enums;
using Authorization.Tests.Support;
using System;
using Xunit;

namespace Authorization.Tests
{
    /// <summary>
    /// The command line as a user types it, and the rules of the parsers behind it.
    /// </summary>
    public sealed class CommandLineTests
    {
        /// <summary>
        /// All five device and session options. Device[..4] drops only the last one, sessionToken.
        /// </summary>
        private static readonly string[] Device =
            ["--computer=HOME-PC", "--hardware=HW-HOME", "--launcher=L1", "--sessionId=S1", "--sessionToken=T1"];

        [Fact]
        public void Program_WithMissingOrMalformedInput_PrintsOneErrorLineAndExitsWithOne()
        {
            // Only the game is given, so both the login argument and the device options are
            // missing, and they are reported as one combined code. The address is never contacted
            // because parsing fails first, and each run gets a fresh data folder.
            var missing = ProcessRunner.RunProgram("http://127.0.0.1:9", ProcessRunner.NewDataHome(), "silk-ru");
            Assert.Equal(1, missing.ExitCode);
            Assert.Equal("RequiredArgumentAndOptionMissing", missing.Line.GetProperty("error").GetString());

            // An option with no "=" is malformed even though it has a known name.
            var malformed = ProcessRunner.RunProgram("http://127.0.0.1:9", ProcessRunner.NewDataHome(), "silk-ru", "a@b.c", "--computer");
            Assert.Equal(1, malformed.ExitCode);
            Assert.Equal("InvalidOptionFormat", malformed.Line.GetProperty("error").GetString());
        }

        [Theory]
        [InlineData(nameof(CommandLineExceptionErrorCode.RequiredArgumentMissing), "silk-ru")]
        [InlineData(nameof(CommandLineExceptionErrorCode.RequiredOptionMissing), "silk-ru", "a@b.c", "--sessionToken=")]
        [InlineData(nameof(CommandLineExceptionErrorCode.TooManyArguments), "silk-ru", "a@b.c", "pw", "extra")]
        [InlineData(nameof(CommandLineExceptionErrorCode.DuplicateOption), "silk-ru", "a@b.c", "--proxy=", "--PROXY=")]
        [InlineData(nameof(CommandLineExceptionErrorCode.InvalidOptionFormat), "silk-ru", "a@b.c", "--=value")]
        public void CommandLineParser_ReportsEachFaultByItsCode(string expected, params string[] args)
        {
            // In the RequiredOptionMissing case the arguments carry "--sessionToken=" with an
            // empty value, and the real token is dropped from Device. So an empty value must count
            // as missing.
            bool withDevice = expected != nameof(CommandLineExceptionErrorCode.RequiredOptionMissing);
            string[] all = withDevice ? [.. args, .. Device] : [.. args, .. Device[..4]];

            Assert.Equal(expected, CommandLineParser.Parse(all).ErrorCode.ToString());
        }

        [Fact]
        public void CommandLineParser_BindsPositionalsInOrderAndOptionsWhateverTheirCase()
        {
            // The uppercase "--SESSIONID" still binds to SessionId, and "--unknown=x" is skipped
            // without making the parse fail. There is no third positional, so Password stays null.
            var result = CommandLineParser.Parse(["silk-ru", "a@b.c", "--SESSIONID=other", "--computer=HOME-PC",
                "--hardware=HW-HOME", "--launcher=L1", "--sessionToken=T1", "--unknown=x"]);

            Assert.True(result.IsSuccess);
            Assert.Equal("silk-ru", result.Data.Game);
            Assert.Equal("a@b.c", result.Data.Login);
            Assert.Null(result.Data.Password);
            Assert.Equal("other", result.Data.SessionId);
        }

        [Fact]
        public void ProxyDataParser_ReadsBothCodesAndRejectsOtherForms()
        {
            // Input that is only whitespace means no proxy, which gives null rather than an error.
            Assert.Null(ProxyDataParser.Parse(" "));

            // The form is code:host:port:user:password. Code 01 is SOCKS5, and empty user and
            // password fields become null rather than empty strings.
            var socks = ProxyDataParser.Parse("01:127.0.0.1:1080::");
            Assert.Equal(ProxyProtocol.Socks5, socks.Protocol);
            Assert.Equal(1080, socks.Port);
            Assert.Null(socks.Username);
            Assert.Null(socks.Password);

            var http = ProxyDataParser.Parse("02:proxy.local:8080:user:pass");
            Assert.Equal(ProxyProtocol.Http, http.Protocol);
            Assert.Equal(("user", "pass"), (http.Username, http.Password));

            // A host containing colons, a port that is not a number and a one-digit code are each
            // rejected with FormatException.
            Assert.Throws<FormatException>(() => ProxyDataParser.Parse("01:::1:1080:u:p"));
            Assert.Throws<FormatException>(() => ProxyDataParser.Parse("01:host:port:u:p"));
            Assert.Throws<FormatException>(() => ProxyDataParser.Parse("1:host:1080:u:p"));
        }

        [Fact]
        public void GuardMethodParser_NeedsAllThreeValuesAndIgnoresCase()
        {
            // The method name is matched without regard to case. An empty first value, or a name
            // that is not known, gives Unknown.
            Assert.Equal(GuardMethod.Login, GuardMethodParser.Parse("123456", "session", "LOGIN"));
            Assert.Equal(GuardMethod.AddTrustedComputer, GuardMethodParser.Parse("123456", "session", "AddTrustedComputer"));
            Assert.Equal(GuardMethod.Unknown, GuardMethodParser.Parse("", "session", "login"));
            Assert.Equal(GuardMethod.Unknown, GuardMethodParser.Parse("123456", "session", "other"));
        }
    }
}
