// Stand-in for the 4game servers (launcherbff REST and WebSocket JSON-RPC, webbff REST), which can't be had here; see shared/protocol.md.

using FourGame.Model;
using FourGame.State;
using Microsoft.Extensions.Primitives;

namespace FourGame.Rest
{
    /// <summary>launcherbff REST: <c>/connect/token</c> and <c>/connect/introspect</c>.</summary>
    internal static class LauncherEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapPost("/connect/token", Token);
            app.MapPost("/connect/introspect", Introspect);
        }

        private static async Task<IResult> Token(HttpRequest request, Store store, TokenIssuer tokens)
        {
            IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
            string hardwareId = request.Headers["Hardware-Id"].ToString();
            Account account;
            switch (form["grant_type"].ToString())
            {
                case "password":
                    account = store.FindByLogin(form["username"]);
                    if (account == null)
                        return ApiError.Of(400, "auth.datanotfound", "Data 'UserProfile' not found.");
                    if (account.Password == null || account.Password != form["password"])
                        return ApiError.Of(400, "auth.datanotfound", "Data 'PasswordData' not found.");
                    if (account.LoginGuard && !store.HasActivatedGuard(account, "login", hardwareId))
                    {
                        GuardSession session = store.StartGuard(account, "login", hardwareId);
                        return ApiError.Of(400, "guard.emailcoderequired", "A code sent by e-mail is required.",
                            new { sessionId = session.Id, length = 6, method = "^login$" });
                    }

                    break;
                case "refresh_token":
                    account = store.TakeRefreshToken(form["refresh_token"]);
                    if (account == null)
                        return ApiError.Of(400, "auth.invalidgrant", "The refresh token is invalid.");
                    break;
                case "authorization_code":
                    account = store.TakeAuthorizationCode(form["code"]);
                    if (account == null)
                        return ApiError.Of(400, "auth.invalidgrant", "The authorization code is invalid.");
                    break;
                default:
                    return ApiError.Of(400, "auth.invalidgrant", "The grant type is not supported.");
            }

            return Results.Json(tokens.Issue(account, hardwareId), Wire.Options);
        }

        private static async Task<IResult> Introspect(HttpRequest request, TokenIssuer tokens)
        {
            StringValues token = request.HasFormContentType ? (await request.ReadFormAsync())["token"] : default;
            var claims = tokens.Validate(token);
            return claims == null
                ? ApiError.Of(400, "auth.invalidtoken", "The token is expired, unknown or forged.")
                : Results.Json(new { active = true, sub = Wire.Text(claims, "sub") }, Wire.Options);
        }
    }
}
