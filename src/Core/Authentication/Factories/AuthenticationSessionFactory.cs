using System.Threading;
using System.Threading.Tasks;
using Authorization.Core.Authentication.Models;
using Authorization.Core.Models;
using Authorization.Core.Proxy.Factories;
using Authorization.Infrastructure.Integrations.FourGame.Http.Rest.Clients;
using Http.Session.Toolkit;

namespace Authorization.Core.Authentication.Factories
{
    /// <summary>
    /// Opens an HTTP session, through the checked proxy when one is given, and wraps its clients
    /// in a new context.
    /// </summary>
    internal sealed class AuthenticationSessionFactory
    {
        private readonly ProxyOptionsFactory _proxyOptionsFactory = new ProxyOptionsFactory();

        public async Task<AuthenticationContext> CreateAsync(
            AuthorizationData authorizationData,
            CancellationToken cancellationToken)
        {
            var proxy = await _proxyOptionsFactory.CreateHttpAsync(
                authorizationData.Game.Lang,
                authorizationData.Proxy,
                cancellationToken);

            return new AuthenticationContext(
                authorizationData,
                new FourGameClients(new HttpSession(proxy)),
                cancellationToken);
        }
    }
}
