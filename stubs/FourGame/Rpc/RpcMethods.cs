// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Json.Nodes;
using FourGame.Model;
using FourGame.State;

namespace FourGame.Rpc
{
    /// <summary>
    /// The JSON-RPC methods of one socket, acting for the token's account on the socket's
    /// hardware-id and computer-name. Called under <see cref="Store.Sync"/>.
    /// </summary>
    internal sealed class RpcMethods
    {
        private readonly Store _store;
        private readonly TokenIssuer _tokens;
        private readonly Account _account;
        private readonly string _hardwareId;
        private readonly string _computerName;

        public RpcMethods(Store store, TokenIssuer tokens, Account account, string hardwareId, string computerName)
        {
            _store = store;
            _tokens = tokens;
            _account = account;
            _hardwareId = hardwareId;
            _computerName = computerName;
        }

        /// <summary>Runs a method; gives its result or throws <see cref="RpcException"/>.</summary>
        public JsonNode Invoke(string method, JsonObject p)
        {
            return method switch
            {
                "getAuthProfile" => Wire.Node(new { id = _account.MasterId, ban = _account.Ban }),
                "getTrustedComputers" => Wire.Node(_account.TrustedComputers),
                "addTrustedComputer" => AddTrustedComputer(),
                "activateGuardAccessCode" => ActivateGuardAccessCode(Wire.Text(p, "sessionId"), Wire.Text(p, "code")),
                "getGameAccount" => GetGameAccount(Wire.Text(p, "serviceId")),
                "createGameAccount" => CreateGameAccount(Wire.Text(p, "serviceId")),
                "createGameTokenCode" => CreateGameTokenCode(p),
                "acceptLicense" => AcceptLicense(Wire.Text(p, "acceptedLicenseAgreementId")),
                "getService" => Wire.Node(new { id = Service(p).Id, name = Service(p).Name }),
                "getServiceStatus" => Wire.Node(new { serviceId = Service(p).Id, servers = Service(p).Servers }),
                _ => throw new RpcException("rpc.methodnotfound", $"Method '{method}' not found."),
            };
        }

        private JsonNode AddTrustedComputer()
        {
            TrustedComputer computer = _account.TrustedComputers.FirstOrDefault(c => c.HardwareId == _hardwareId);
            if (computer == null)
            {
                if (_account.ComputerGuard && !_store.HasActivatedGuard(_account, "addtrustedcomputer", _hardwareId))
                {
                    GuardSession session = _store.StartGuard(_account, "addtrustedcomputer", _hardwareId);
                    throw new RpcException("guard.emailcoderequired", "A code sent by e-mail is required.", new { sessionId = session.Id });
                }

                computer = new TrustedComputer { Name = _computerName, HardwareId = _hardwareId };
                _account.TrustedComputers.Add(computer);
            }

            return Wire.Node(computer);
        }

        private JsonNode ActivateGuardAccessCode(string sessionId, string code)
        {
            return _store.ActivateGuard(sessionId, code) switch
            {
                "guard.invalidcode" => throw new RpcException("guard.invalidcode", "The code is invalid."),
                "guard.sessionisalreadyactivated" => throw new RpcException("guard.sessionisalreadyactivated", "The session is already activated."),
                _ => Wire.Node(new { userSession = new { id = sessionId, code } }),
            };
        }

        private JsonNode GetGameAccount(string serviceId)
        {
            GameAccount gameAccount = (serviceId != null ? _account.Services.GetValueOrDefault(serviceId) : null)?.GameAccount
                ?? throw new RpcException("gameauth.gameaccountsnotfound", "The account has no game account on this service.");
            return Wire.Node(new[] { new { masterId = _account.MasterId, login = gameAccount.Login, ban = gameAccount.Ban } });
        }

        private JsonNode CreateGameAccount(string serviceId)
        {
            Service service = Service(serviceId);
            if (!_account.Services.TryGetValue(service.Id, out AccountService state))
                _account.Services[service.Id] = state = new AccountService();
            state.GameAccount ??= new GameAccount { Login = _account.Login.Split('@')[0] + "_" + service.Id.Replace("-", "") };
            return Wire.Node(new { masterId = _account.MasterId, login = state.GameAccount.Login, ban = state.GameAccount.Ban });
        }

        private JsonNode CreateGameTokenCode(JsonObject p)
        {
            JsonObject claims = _tokens.Validate(Wire.Text(p, "accessToken"))
                ?? throw new RpcException("auth.invalidtoken", "The token is expired, unknown or forged.");
            if (claims["trusted"]?.GetValue<bool>() != true)
                throw new RpcException("guard.emailcoderequired", "The token was issued before this computer was trusted.");

            string serviceId = Wire.Text(p, "toPartnerId");
            string login = Wire.Text(p, "login");
            AccountService state = (serviceId != null ? _account.Services.GetValueOrDefault(serviceId) : null)
                ?? _account.Services.Values.FirstOrDefault(s => s.GameAccount?.Login == login);
            if (state?.GameAccount == null)
                throw new RpcException("gameauth.gameaccountsnotfound", "The account has no game account on this service.");

            foreach (long id in state.Licenses.Where(id => !_store.IsLicenseAccepted(_account, id)))
                throw new RpcException("license.agreement.not.accepted", "A licence agreement is not accepted.", new { licenseAgreementId = id });
            if (state.GameAuthBan != null)
                throw new RpcException("gameauth.accountbanned", "The game account is banned.", state.GameAuthBan);

            return Wire.Node(new { login = state.GameAccount.Login, password = Store.NewOpaque() });
        }

        private JsonNode AcceptLicense(string id)
        {
            if (!long.TryParse(id, out long licenseId))
                throw new RpcException("rpc.invalidparams", "acceptedLicenseAgreementId must be a number.");
            _store.AcceptLicense(_account, licenseId);
            return new JsonObject();
        }

        private Service Service(JsonObject p)
        {
            return Service(Wire.Text(p, "serviceId"));
        }

        private Service Service(string serviceId)
        {
            return _store.FindService(serviceId)
                ?? throw new RpcException("service.notfound", $"Service '{serviceId}' not found.");
        }
    }
}
