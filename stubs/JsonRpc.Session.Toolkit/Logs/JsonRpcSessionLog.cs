// Stand-in for the JsonRpc.Session.Toolkit library, which no package registry serves: only the members this program calls.

namespace JsonRpc.Session.Toolkit.Logs
{
    /// <summary>
    /// One event of a session (connect, disconnect or failure), handed to the log handler.
    /// </summary>
    public sealed class JsonRpcSessionLog
    {
        public JsonRpcSessionLog(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
