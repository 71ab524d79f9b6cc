// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Security.Cryptography;
using System.Text.Json;
using FourGame.Model;

namespace FourGame.State
{
    /// <summary>
    /// Everything the stand-in holds in memory: the seeded accounts and services, and the guard,
    /// sign-in and browser sessions, refresh tokens, authorization codes and accepted licences.
    /// All members lock <see cref="Sync"/>, which the socket side also holds around a whole call.
    /// </summary>
    internal sealed class Store
    {
        private readonly SeedFile _seed;
        private readonly Dictionary<string, GuardSession> _guardSessions = [];
        private readonly Dictionary<string, (Account Account, string Code)> _signIns = [];
        private readonly Dictionary<string, Account> _browserSessions = [];
        private readonly Dictionary<string, Account> _authorizationCodes = [];
        private readonly Dictionary<string, Account> _refreshTokens = [];
        private readonly HashSet<(string MasterId, long Id)> _acceptedLicenses = [];

        private Store(SeedFile seed)
        {
            _seed = seed;
        }

        /// <summary>The lock for all state, seeded data included.</summary>
        public object Sync { get; } = new();

        /// <summary>Reads the accounts file.</summary>
        public static Store Load(string path)
        {
            return new Store(JsonSerializer.Deserialize<SeedFile>(File.ReadAllText(path), Wire.Options));
        }

        /// <summary>A fresh 6-digit code.</summary>
        public static string NewCode()
        {
            return RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
        }

        /// <summary>A fresh opaque random string.</summary>
        public static string NewOpaque()
        {
            return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
        }

        public Account FindByLogin(string login)
        {
            lock (Sync)
            {
                return _seed.Accounts.FirstOrDefault(a => string.Equals(a.Login, login, StringComparison.OrdinalIgnoreCase));
            }
        }

        public Account FindByMasterId(string masterId)
        {
            lock (Sync)
            {
                return _seed.Accounts.FirstOrDefault(a => a.MasterId == masterId);
            }
        }

        public Service FindService(string id)
        {
            lock (Sync)
            {
                return _seed.Services.FirstOrDefault(s => s.Id == id);
            }
        }

        public bool IsTrusted(Account account, string hardwareId)
        {
            lock (Sync)
            {
                return account.TrustedComputers.Any(c => c.HardwareId == hardwareId);
            }
        }

        /// <summary>Whether a guard session of this method was activated for this account and hardware.</summary>
        public bool HasActivatedGuard(Account account, string method, string hardwareId)
        {
            lock (Sync)
            {
                return _guardSessions.Values.Any(s =>
                    s.Activated && s.Account == account && s.Method == method && s.HardwareId == hardwareId);
            }
        }

        /// <summary>Makes a guard session and mails its code.</summary>
        public GuardSession StartGuard(Account account, string method, string hardwareId)
        {
            lock (Sync)
            {
                GuardSession session = new()
                {
                    Id = Guid.NewGuid().ToString(),
                    Account = account,
                    Method = method,
                    HardwareId = hardwareId,
                    Code = NewCode(),
                };
                _guardSessions[session.Id] = session;
                Mail(account, session.Code);
                return session;
            }
        }

        /// <summary>Activates a guard session; gives null, or the error code refusing it.</summary>
        public string ActivateGuard(string sessionId, string code)
        {
            lock (Sync)
            {
                if (sessionId == null || !_guardSessions.TryGetValue(sessionId, out GuardSession session) || session.Code != code)
                    return "guard.invalidcode";
                if (session.Activated)
                    return "guard.sessionisalreadyactivated";
                session.Activated = true;
                return null;
            }
        }

        /// <summary>Starts an e-mail sign-in: mails a code and gives the sign-in token.</summary>
        public string StartSignIn(Account account)
        {
            lock (Sync)
            {
                string token = NewOpaque();
                string code = NewCode();
                _signIns[token] = (account, code);
                Mail(account, code);
                return token;
            }
        }

        /// <summary>Confirms an e-mail sign-in once; gives its account, or null for a wrong token or code.</summary>
        public Account ConfirmSignIn(string token, string code)
        {
            lock (Sync)
            {
                if (token == null || !_signIns.TryGetValue(token, out var signIn) || signIn.Code != code)
                    return null;
                _signIns.Remove(token);
                return signIn.Account;
            }
        }

        /// <summary>Opens a browser session (the authidp_session cookie) for the account.</summary>
        public string StartBrowserSession(Account account)
        {
            return Put(_browserSessions, account);
        }

        public Account FindBrowserSession(string cookie)
        {
            lock (Sync)
            {
                return cookie != null ? _browserSessions.GetValueOrDefault(cookie) : null;
            }
        }

        public string NewAuthorizationCode(Account account)
        {
            return Put(_authorizationCodes, account);
        }

        public Account TakeAuthorizationCode(string code)
        {
            return Take(_authorizationCodes, code);
        }

        public string NewRefreshToken(Account account)
        {
            return Put(_refreshTokens, account);
        }

        public Account TakeRefreshToken(string token)
        {
            return Take(_refreshTokens, token);
        }

        public void AcceptLicense(Account account, long id)
        {
            lock (Sync)
            {
                _acceptedLicenses.Add((account.MasterId, id));
            }
        }

        public bool IsLicenseAccepted(Account account, long id)
        {
            lock (Sync)
            {
                return _acceptedLicenses.Contains((account.MasterId, id));
            }
        }

        /// <summary>"Mails" a code: one line on standard output, flushed at once.</summary>
        private static void Mail(Account account, string code)
        {
            Console.Out.WriteLine($"mail to {account.Login}: {code}");
            Console.Out.Flush();
        }

        private string Put(Dictionary<string, Account> map, Account account)
        {
            lock (Sync)
            {
                string key = NewOpaque();
                map[key] = account;
                return key;
            }
        }

        private Account Take(Dictionary<string, Account> map, string key)
        {
            lock (Sync)
            {
                return key != null && map.Remove(key, out Account account) ? account : null;
            }
        }
    }
}
