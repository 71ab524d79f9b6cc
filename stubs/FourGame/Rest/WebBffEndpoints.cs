// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using System.Text.Json.Nodes;
using FourGame.Model;
using FourGame.State;

namespace FourGame.Rest
{
    /// <summary>webbff REST: guard activation, e-mail sign-in and OAuth authorize.</summary>
    internal static class WebBffEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapPost("/api/guard/accesscodes/activate", Activate);
            app.MapPost("/api/auth/signin", SignIn);
            app.MapPost("/api/auth/signin/confirm", Confirm);
            app.MapGet("/oauth/authorize", Authorize);
        }

        private static async Task<IResult> Activate(HttpRequest request, Store store)
        {
            JsonObject body = await ReadBody(request);
            string sessionId = Wire.Text(body, "sessionId");
            string code = Wire.Text(body, "code");
            return store.ActivateGuard(sessionId, code) switch
            {
                "guard.invalidcode" => ApiError.Of(400, "guard.invalidcode", "The code is invalid."),
                "guard.sessionisalreadyactivated" => ApiError.Of(403, "guard.sessionisalreadyactivated", "The session is already activated."),
                _ => Results.Json(new { data = new { userSession = new { id = sessionId, code } } }, Wire.Options),
            };
        }

        private static async Task<IResult> SignIn(HttpRequest request, Store store)
        {
            Account account = store.FindByLogin(Wire.Text(await ReadBody(request), "contact"));
            return account == null
                ? ApiError.Of(400, "auth.datanotfound", "Data 'UserProfile' not found.")
                : Results.Json(new { data = new { signinToken = store.StartSignIn(account) } }, Wire.Options);
        }

        private static async Task<IResult> Confirm(HttpRequest request, HttpResponse response, Store store)
        {
            JsonObject body = await ReadBody(request);
            Account account = store.ConfirmSignIn(Wire.Text(body, "signinToken"), Wire.Text(body, "code"));
            if (account == null)
                return ApiError.Of(400, "guard.invalidcode", "The code is invalid.");
            response.Headers.Append("Set-Cookie", $"authidp_session={store.StartBrowserSession(account)}; Path=/");
            return Results.Json(new { data = new { } }, Wire.Options);
        }

        private static IResult Authorize(HttpRequest request, Store store)
        {
            Account account = store.FindBrowserSession(request.Cookies["authidp_session"]);
            if (account == null)
                return ApiError.Of(401, "auth.unauthorized", "There is no live sign-in session.");
            string redirectUri = request.Query["redirect_uri"].ToString();
            string separator = redirectUri.Contains('?') ? "&" : "?";
            return Results.Redirect(redirectUri + separator
                + "code=" + Uri.EscapeDataString(store.NewAuthorizationCode(account))
                + "&state=" + Uri.EscapeDataString(request.Query["state"].ToString()));
        }

        private static async Task<JsonObject> ReadBody(HttpRequest request)
        {
            using StreamReader reader = new(request.Body);
            return Wire.Parse(await reader.ReadToEndAsync());
        }
    }
}
