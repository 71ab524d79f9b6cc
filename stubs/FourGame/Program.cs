// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Globalization;
using FourGame.Rest;
using FourGame.Rpc;
using FourGame.State;

namespace FourGame
{
    /// <summary>
    /// Starts the stand-in. Options: <c>--urls</c> (ASP.NET's own), <c>--accounts &lt;path&gt;</c>
    /// (default: accounts.json beside the DLL), <c>--token-lifetime &lt;seconds&gt;</c> (default 3600).
    /// Standard output carries only the "mail to" lines.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();

            string accountsPath = builder.Configuration["accounts"] ?? Path.Combine(AppContext.BaseDirectory, "accounts.json");
            int tokenLifetime = int.Parse(builder.Configuration["token-lifetime"] ?? "3600", CultureInfo.InvariantCulture);
            Store store = Store.Load(accountsPath);
            builder.Services.AddSingleton(store);
            builder.Services.AddSingleton(new TokenIssuer(store, tokenLifetime));

            WebApplication app = builder.Build();
            LauncherEndpoints.Map(app);
            WebBffEndpoints.Map(app);
            RpcEndpoint.Map(app);
            app.Run();
        }
    }
}
