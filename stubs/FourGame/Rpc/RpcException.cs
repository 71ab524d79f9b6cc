// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

namespace FourGame.Rpc
{
    /// <summary>A JSON-RPC error answer: string code, message and data.</summary>
    internal sealed class RpcException : Exception
    {
        public RpcException(string code, string message, object data = null)
            : base(message)
        {
            Code = code;
            ErrorData = data;
        }

        public string Code { get; }
        public object ErrorData { get; }
    }
}
