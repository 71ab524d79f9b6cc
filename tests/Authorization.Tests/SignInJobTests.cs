/*
 * Runs the built Authorization program once per step against a shared FourGame server and checks
 * the single JSON line it prints, together with its exit code. xUnit builds a new class instance
 * for each test, so each test gets a fresh data folder. Token storage written by one run is
 * therefore seen by later runs in the same test but not by other tests. Run supplies the fixed
 * device arguments, and AssertCredentials and Error turn the exit code into a success or failure
 * check. Flows that need a mailed code read it from the server's output and send it back with the
 * guard session. StoreAccessToken and Jwt rewrite the stored tokens between runs to steer the
 * program into the refresh and full sign-in paths.
 */
using Authorization.Tests.Support;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Authorization.Tests
{
    /// <summary>
    /// Every sign-in job, end to end: the built program run against the 4game stand-in, each test
    /// with its own storage folder.
    /// </summary>
    public sealed class SignInJobTests : IClassFixture<FourGameServer>
    {
        /// <summary>
        /// Shared by every test in the class through IClassFixture, so mailed codes from all tests
        /// collect in one log and MailedCode tells them apart by login.
        /// </summary>
        private readonly FourGameServer _server;
        /// <summary>
        /// A new empty folder for each test instance; the program's storage.json under it persists
        /// across the Run calls of one test.
        /// </summary>
        private readonly string _dataHome = ProcessRunner.NewDataHome();

        public SignInJobTests(FourGameServer server)
        {
            _server = server;
        }

        private JsonElement Run(out int exitCode, string login, string password, params string[] options)
        {
            // A null password leaves the password argument out, which the email test uses to start
            // the passwordless sign-in.
            string[] args = password == null ? ["silk-ru", login] : ["silk-ru", login, password];
            // The device values are identical on every run, so the program sees one computer
            // across calls; extra options such as the guard session and code go last.
            var (line, code) = ProcessRunner.RunProgram(_server.Url, _dataHome,
            [
                .. args, "--computer=HOME-PC", "--hardware=HW-HOME", "--launcher=L1", "--sessionId=S1",
                "--sessionToken=T1", .. options
            ]);
            exitCode = code;
            return line;
        }

        /// <summary>
        /// Success means exit code 0 and a non-empty password, and the login is compared only when
        /// the caller names the expected game login.
        /// </summary>
        private void AssertCredentials(JsonElement line, int exitCode, string gameLogin = null)
        {
            Assert.Equal(0, exitCode);
            Assert.False(string.IsNullOrEmpty(line.GetProperty("password").GetString()));
            if (gameLogin != null)
            {
                Assert.Equal(gameLogin, line.GetProperty("login").GetString());
            }
        }

        /// <summary>
        /// Failing runs must exit with 1, and the machine-readable error name is returned for the
        /// caller to compare.
        /// </summary>
        private static string Error(JsonElement line, int exitCode)
        {
            Assert.Equal(1, exitCode);
            return line.GetProperty("error").GetString();
        }

        [Fact]
        public void V1PasswordSignIn_PrintsGameLoginAndOneTimePassword()
        {
            AssertCredentials(Run(out int exitCode, "player@example.com", "secret"), exitCode, "player");
        }

        [Fact]
        public void V1LoginGuard_AsksForTheMailedCodeAndChecksIt()
        {
            var wrongPassword = Run(out int exitCode, "guarded@example.com", "wrong");
            Assert.Equal("InvalidCredentials", Error(wrongPassword, exitCode));
            Assert.Equal("Invalid password.", wrongPassword.GetProperty("message").GetString());

            // A guard prompt is a success exit that carries guardMethod and guardSession instead
            // of credentials, and the next run must repeat the login and password with those
            // values.
            var guard = Run(out exitCode, "guarded@example.com", "secret");
            Assert.Equal(0, exitCode);
            Assert.Equal("login", guard.GetProperty("guardMethod").GetString());
            string session = guard.GetProperty("guardSession").GetString();
            // The code is logged while the guard step runs, so it can only be read after the run
            // that triggered it.
            string code = _server.MailedCode("guarded@example.com");

            // A malformed code is rejected without using up the session, because the right code is
            // then accepted with the same session.
            string[] wrong = [$"--guardSession={session}", "--guardCode=000000x", "--guardMethod=login"];
            Assert.Equal("InvalidGuardCode", Error(Run(out exitCode, "guarded@example.com", "secret", wrong), exitCode));

            string[] right = [$"--guardSession={session}", $"--guardCode={code}", "--guardMethod=login"];
            AssertCredentials(Run(out exitCode, "guarded@example.com", "secret", right), exitCode);

            // The same guard session sent back again is refused as used.
            Assert.Equal("GuardSessionAlreadyActivated", Error(Run(out exitCode, "guarded@example.com", "secret", right), exitCode));
        }

        [Fact]
        public void V2EmailSignIn_ConfirmsTheMailedCodeAndTradesTheOAuthCode()
        {
            // With no password the program starts an email sign-in and returns a token that later
            // runs pass back as guardSession.
            var signIn = Run(out int exitCode, "mail@example.com", null);
            Assert.Equal(0, exitCode);
            string token = signIn.GetProperty("guardSession").GetString();

            string[] wrong = [$"--guardSession={token}", "--guardCode=000000x", "--guardMethod=login"];
            // In this flow a wrong code is reported as SignInConfirmationFailed rather than
            // InvalidGuardCode.
            Assert.Equal("SignInConfirmationFailed", Error(Run(out exitCode, "mail@example.com", null, wrong), exitCode));

            string code = _server.MailedCode("mail@example.com");
            AssertCredentials(Run(out exitCode, "mail@example.com", null, $"--guardSession={token}", $"--guardCode={code}", "--guardMethod=login"), exitCode);

            // An address the server does not know fails at the first step with SignInFailed.
            Assert.Equal("SignInFailed", Error(Run(out exitCode, "nobody@example.com", null), exitCode));
        }

        [Fact]
        public void StoredTokens_AreReusedRefreshedOrReplacedByAFullSignIn()
        {
            // This first sign-in writes the tokens for this login into storage.json, which every
            // later step of the test relies on.
            AssertCredentials(Run(out int exitCode, "player@example.com", "secret"), exitCode);

            // A wrong password still signs in while the stored tokens hold.
            AssertCredentials(Run(out exitCode, "player@example.com", "wrong"), exitCode);

            // An expired access token, and one introspect refuses, are refreshed.
            StoreAccessToken(Jwt(-60));
            // Jwt(-60) stored an access token already a minute past its exp; the wrong password
            // still succeeds, so the program refreshed the token instead of signing in again.
            AssertCredentials(Run(out exitCode, "player@example.com", "wrong"), exitCode);
            // With exp an hour ahead, only the server's rejection of the signature can send this
            // run to the refresh path.
            StoreAccessToken(Jwt(3600));
            AssertCredentials(Run(out exitCode, "player@example.com", "wrong"), exitCode);

            // When the refresh is refused too, the full sign-in runs.
            StoreAccessToken(Jwt(3600), "refused");
            // Now both tokens fail, so the wrong password reaches the full sign-in and is
            // rejected, and the right password then signs in and replaces the stored tokens.
            Assert.Equal("InvalidCredentials", Error(Run(out exitCode, "player@example.com", "wrong"), exitCode));
            AssertCredentials(Run(out exitCode, "player@example.com", "secret"), exitCode);
        }

        [Fact]
        public void TrustedComputer_IsAddedOrAsksForTheMailedCode()
        {
            // This login gets its computer added without a code; the next login gets an
            // addtrustedcomputer guard that follows the same wrong-code and one-use session rules
            // as the login guard.
            AssertCredentials(Run(out int exitCode, "newpc@example.com", "secret"), exitCode);

            var guard = Run(out exitCode, "guardpc@example.com", "secret");
            Assert.Equal(0, exitCode);
            Assert.Equal("addtrustedcomputer", guard.GetProperty("guardMethod").GetString());
            string session = guard.GetProperty("guardSession").GetString();
            string code = _server.MailedCode("guardpc@example.com");

            string[] wrong = [$"--guardSession={session}", "--guardCode=000000x", "--guardMethod=addtrustedcomputer"];
            Assert.Equal("InvalidGuardCode", Error(Run(out exitCode, "guardpc@example.com", "secret", wrong), exitCode));

            string[] right = [$"--guardSession={session}", $"--guardCode={code}", "--guardMethod=addtrustedcomputer"];
            AssertCredentials(Run(out exitCode, "guardpc@example.com", "secret", right), exitCode);
            Assert.Equal("GuardSessionAlreadyActivated", Error(Run(out exitCode, "guardpc@example.com", "secret", right), exitCode));
        }

        [Fact]
        public void GameAccount_IsCreatedWhenMissingAndBansStopTheSignIn()
        {
            // A missing game account is created, and the expected game login here is fresh_silkru.
            AssertCredentials(Run(out int exitCode, "fresh@example.com", "secret"), exitCode, "fresh_silkru");
            // Expected to sign in successfully, unlike the banned logins that follow.
            AssertCredentials(Run(out exitCode, "bannedquiet@example.com", "secret"), exitCode);

            var banned = Run(out exitCode, "banned@example.com", "secret");
            Assert.Equal("AccountBanned", Error(banned, exitCode));
            Assert.Contains("Silkroad Online", banned.GetProperty("message").GetString());
            // The ban end must appear as a date of two, two and four digits joined by dots, then
            // an hh:mm:ss time and a closing period.
            Assert.Matches(@"until \d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d\.", banned.GetProperty("message").GetString());

            // A ban reported at the game authorization step must also surface as AccountBanned,
            // with the server's reason text carried into the message.
            var gameAuthBan = Run(out exitCode, "gameauthban@example.com", "secret");
            Assert.Equal("AccountBanned", Error(gameAuthBan, exitCode));
            Assert.Contains("Silkroad Online", gameAuthBan.GetProperty("message").GetString());
            Assert.Contains("Нарушение правил", gameAuthBan.GetProperty("message").GetString());

            // Only the error name is checked for this ban.
            Assert.Equal("AccountBanned", Error(Run(out exitCode, "profileban@example.com", "secret"), exitCode));
        }

        [Fact]
        public void LicenceAgreements_AreAcceptedBeforeTheGameToken()
        {
            // Only success is checked, so this passes whenever the program obtains a password for
            // this login.
            AssertCredentials(Run(out int exitCode, "license@example.com", "secret"), exitCode);
        }

        /// <summary>
        /// Edits the stored tokens in place between runs, so the file must already exist, which the
        /// test's first sign-in ensures; a null refreshToken keeps the stored one.
        /// </summary>
        private void StoreAccessToken(string accessToken, string refreshToken = null)
        {
            string path = Path.Combine(_dataHome, "Authorization", "storage.json");
            JsonObject root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            JsonObject tokens = root["player@example.com"].AsObject();
            tokens["accessToken"] = accessToken;
            if (refreshToken != null)
            {
                tokens["refreshToken"] = refreshToken;
            }

            File.WriteAllText(path, root.ToJsonString());
        }

        /// <summary>
        /// A readable JWT that expires in the given seconds, with a signature the server refuses.
        /// </summary>
        private static string Jwt(int expiresIn)
        {
            // exp is in Unix seconds, so Jwt(-60) gives a token that expired a minute ago and
            // Jwt(3600) one valid for an hour.
            long exp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + expiresIn;
            // Encoded as base64url (padding trimmed, + and / replaced by - and _) so that a JWT
            // reader can decode sub and exp.
            string payload = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{{\"sub\":\"100001\",\"exp\":{exp}}}"))
                .TrimEnd('=').Replace('+', '-').Replace('/', '_');

            // The header part is fixed and the signature is literal text, so exp stays readable
            // while any signature check fails.
            return $"eyJhbGciOiJIUzI1NiJ9.{payload}.forged";
        }
    }
}
