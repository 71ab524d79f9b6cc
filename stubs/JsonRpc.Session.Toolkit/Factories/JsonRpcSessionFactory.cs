// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

using JsonRpc.Session.Toolkit.Interfaces;
using JsonRpc.Session.Toolkit.Options;
using System;
using System.Threading.Tasks;

namespace JsonRpc.Session.Toolkit.Factories
{
    /// <summary>
    /// Creates JSON-RPC sessions.
    /// </summary>
    public sealed class JsonRpcSessionFactory
    {
        /// <summary>
        /// Gives a new session that is not connected yet.
        /// </summary>
        public Task<IJsonRpcSession> CreateAsync(JsonRpcSessionOptions options)
        {
            ArgumentNullException.ThrowIfNull(options);

            return Task.FromResult<IJsonRpcSession>(new JsonRpcSession(options));
        }
    }
}
