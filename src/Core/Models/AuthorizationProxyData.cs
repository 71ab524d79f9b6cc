/*
 * Every field is optional here; ProxyOptionsFactory rejects a missing protocol, host or port and
 * checks the username and password pairing.
 */
using Authorization.Core.Proxy.Enums;

namespace Authorization.Core.Models
{
    internal sealed class AuthorizationProxyData
    {
        public ProxyProtocol? Protocol { get; set; }
        public string Host { get; set; }
        public int? Port { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
