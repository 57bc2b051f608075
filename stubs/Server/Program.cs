// Stands in for BelriNex's backend API and its OpenID Connect sign-in service (one process on 127.0.0.1).
using System;
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using BelriNex.Server;

var config = new ConfigurationBuilder().AddEnvironmentVariables().AddCommandLine(args).Build();
var defaults = new ServerSettings();
var app = StandInServer.Start(new ServerSettings
{
    Url = config["BELRINEX_SERVER_URL"] ?? config["urls"] ?? defaults.Url,
    DataFile = config["BELRINEX_SERVER_DATA"] ?? defaults.DataFile,
    AccessTokenLifetime = int.Parse(config["BELRINEX_SERVER_TOKEN_LIFETIME"] ?? defaults.AccessTokenLifetime.ToString()),
    User = config["BELRINEX_SERVER_USER"] ?? defaults.User
});
Console.WriteLine($"BelriNex.Server listening on {string.Join(", ", app.Urls)} (user {config["BELRINEX_SERVER_USER"] ?? defaults.User})");
app.WaitForShutdown();

namespace BelriNex.Server
{
    /// <summary>
    /// Settings of one server. User and AccessTokenLifetime are read at each sign-in, so they may change while it runs.
    /// </summary>
    public class ServerSettings
    {
        /// <summary>
        /// Address to listen on; port 0 picks a free port (see WebApplication.Urls after start).
        /// </summary>
        public string Url { get; set; } = "http://127.0.0.1:5080";
        public string DataFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "appdata.json");
        public int AccessTokenLifetime { get; set; } = 3600;
        /// <summary>
        /// Who signs in: "attendant" (the data file's attendant) or "guest" (no attendant, the API answers 403).
        /// </summary>
        public string User { get; set; } = "attendant";
    }

    public record PushTokenBody(string PushToken, string DevicePlatform);

    public record GeocoordinateBody(double Latitude, double Longitude);

    public static class StandInServer
    {
        /// <summary>
        /// The data file's dates are written as if today were this day; at load they move by whole days to today.
        /// </summary>
        private static readonly DateTime DataFileToday = new DateTime(2027, 1, 2);

        private static readonly Dictionary<string, (string Sub, string Forename, string Surname)> Users = new()
        {
            ["attendant"] = ("A1", "Lilly", "Sommer"),
            ["guest"] = ("U1", "Gabi", "Gast")
        };

        /// <summary>
        /// Builds and starts the server; the caller stops it (StopAsync/DisposeAsync).
        /// </summary>
        public static WebApplication Start(ServerSettings settings)
        {
            var data = JsonNode.Parse(File.ReadAllText(settings.DataFile));
            ShiftDates(data, (DateTime.Today - DataFileToday).Days);
            var rsa = RSA.Create(2048);
            var keyId = NewId();
            // An entry leaves this map only at the first authorization_code token request that
            // names it, even one whose redirect_uri or verifier then fails, and never by age,
            // whereas an OAuth 2.0 server lets a code expire shortly after issuing it.
            var codes = new ConcurrentDictionary<string, (string Sub, string ClientId, string RedirectUri, string Challenge, string Nonce, string Scope)>();
            var refreshTokens = new ConcurrentDictionary<string, (string Sub, string ClientId, string Scope)>();

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.WebHost.UseUrls(settings.Url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}";

            string Jwt(string type, Dictionary<string, object> claims)
            {
                var header = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = type, kid = keyId }));
                var payload = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(claims));
                var signature = rsa.SignData(Encoding.ASCII.GetBytes(header + "." + payload), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                return header + "." + payload + "." + Base64Url.EncodeToString(signature);
            }

            // The claims of a valid, unexpired access token from the Authorization header, or null.
            JsonElement? AccessToken(HttpRequest request)
            {
                var authorization = request.Headers.Authorization.ToString();
                var parts = authorization.StartsWith("Bearer ") ? authorization[7..].Trim().Split('.') : [];
                if (parts.Length != 3)
                {
                    return null;
                }

                try
                {
                    var header = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[0])).RootElement;
                    var claims = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[1])).RootElement;
                    var valid = header.GetProperty("typ").GetString() == "at+jwt"
                        && rsa.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                        && claims.GetProperty("exp").GetInt64() > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    return valid ? claims : null;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            Dictionary<string, object> Profile(string sub)
            {
                var user = Users.Values.First(u => u.Sub == sub);
                return new() { ["sub"] = sub, ["name"] = $"{user.Forename} {user.Surname}", ["given_name"] = user.Forename, ["family_name"] = user.Surname };
            }

            // Sign-in: discovery, keys, authorize, token, userinfo, end session.
            app.MapGet("/.well-known/openid-configuration", (HttpRequest request) =>
            {
                var issuer = Issuer(request);
                return Results.Json(new
                {
                    issuer,
                    jwks_uri = issuer + "/.well-known/jwks",
                    authorization_endpoint = issuer + "/connect/authorize",
                    token_endpoint = issuer + "/connect/token",
                    userinfo_endpoint = issuer + "/connect/userinfo",
                    end_session_endpoint = issuer + "/connect/endsession",
                    scopes_supported = new[] { "openid", "profile", "appapi", "institution", "offline_access" },
                    response_types_supported = new[] { "code" },
                    grant_types_supported = new[] { "authorization_code", "refresh_token" },
                    subject_types_supported = new[] { "public" },
                    id_token_signing_alg_values_supported = new[] { "RS256" },
                    code_challenge_methods_supported = new[] { "S256" }
                });
            });

            app.MapGet("/.well-known/jwks", () =>
            {
                var key = rsa.ExportParameters(false);
                return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = keyId, n = Base64Url.EncodeToString(key.Modulus), e = Base64Url.EncodeToString(key.Exponent) } } });
            });

            // No login form: the configured user is signed in at once.
            app.MapGet("/connect/authorize", (HttpRequest request) =>
            {
                var query = request.Query;
                // Any client_id and redirect_uri are accepted here, whereas OpenID Connect has the
                // provider match redirect_uri exactly against the URIs registered for the client.
                if (query["response_type"] != "code" || string.IsNullOrEmpty(query["client_id"]) || string.IsNullOrEmpty(query["redirect_uri"])
                    || string.IsNullOrEmpty(query["code_challenge"]) || query["code_challenge_method"] != "S256")
                {
                    return Results.BadRequest("response_type=code, client_id, redirect_uri and an S256 code_challenge are required.");
                }

                var code = NewId();
                codes[code] = (Users[settings.User].Sub, query["client_id"], query["redirect_uri"], query["code_challenge"], query["nonce"], query["scope"]);
                return Results.Redirect(QueryHelpers.AddQueryString(query["redirect_uri"].ToString(), new Dictionary<string, string>
                {
                    ["code"] = code,
                    ["scope"] = query["scope"],
                    ["state"] = query["state"],
                    ["session_state"] = NewId()
                }));
            });

            app.MapPost("/connect/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                (string Sub, string ClientId, string Scope, string Nonce) grant;
                string refreshToken = null;
                if (form["grant_type"] == "authorization_code" && codes.TryRemove(form["code"].ToString(), out var code) && code.RedirectUri == form["redirect_uri"]
                    && code.Challenge == Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))))
                {
                    grant = (code.Sub, code.ClientId, code.Scope, code.Nonce);
                    if (code.Scope?.Split(' ').Contains("offline_access") == true)
                    {
                        refreshToken = NewId();
                        refreshTokens[refreshToken] = (code.Sub, code.ClientId, code.Scope);
                    }
                }
                else if (form["grant_type"] == "refresh_token" && refreshTokens.TryGetValue(form["refresh_token"].ToString(), out var refresh))
                {
                    // The refresh token stays valid, so parallel refreshes of the same token all succeed.
                    grant = (refresh.Sub, refresh.ClientId, refresh.Scope, null);
                    refreshToken = form["refresh_token"];
                }
                else
                {
                    return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
                }

                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var idToken = Profile(grant.Sub);
                idToken["iss"] = Issuer(request);
                idToken["aud"] = grant.ClientId;
                idToken["iat"] = now;
                idToken["exp"] = now + 3600;
                if (grant.Nonce != null)
                {
                    idToken["nonce"] = grant.Nonce;
                }

                var response = new Dictionary<string, object>
                {
                    ["access_token"] = Jwt("at+jwt", new() { ["iss"] = Issuer(request), ["sub"] = grant.Sub, ["client_id"] = grant.ClientId, ["scope"] = grant.Scope, ["iat"] = now, ["exp"] = now + settings.AccessTokenLifetime, ["jti"] = NewId() }),
                    ["token_type"] = "Bearer",
                    ["expires_in"] = settings.AccessTokenLifetime,
                    ["id_token"] = Jwt("JWT", idToken),
                    ["scope"] = grant.Scope
                };
                if (refreshToken != null)
                {
                    response["refresh_token"] = refreshToken;
                }

                return Results.Json(response);
            });

            app.MapMethods("/connect/userinfo", ["GET", "POST"], (HttpRequest request) =>
                AccessToken(request) is { } token ? Results.Json(Profile(token.GetProperty("sub").GetString())) : Results.Unauthorized());

            // No session exists here, so nothing is ended and the post_logout_redirect_uri is
            // followed as given, whereas OpenID Connect RP-initiated logout ends the user's
            // session at the provider and redirects only to a URI registered for the client.
            app.MapGet("/connect/endsession", (HttpRequest request) =>
            {
                var redirectUri = request.Query["post_logout_redirect_uri"].ToString();
                var state = request.Query["state"].ToString();
                if (string.IsNullOrEmpty(redirectUri))
                {
                    return Results.Ok();
                }

                return Results.Redirect(string.IsNullOrEmpty(state) ? redirectUri : QueryHelpers.AddQueryString(redirectUri, "state", state));
            });

            // API: 401 without a valid access token, 403 for a user who is no attendant.
            var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                var token = AccessToken(context.HttpContext.Request);
                if (token == null)
                {
                    return Results.Unauthorized();
                }

                return token.Value.GetProperty("sub").GetString() == Users["attendant"].Sub ? await next(context) : Results.StatusCode(403);
            });

            IEnumerable<JsonObject> Items(JsonNode node, string name) => (node?[name] as JsonArray)?.OfType<JsonObject>() ?? [];
            IEnumerable<JsonObject> Streets(JsonNode group) => Items(group, "StreetPeriods").SelectMany(p => Items(p, "Streets"));
            IEnumerable<JsonObject> Visits(JsonNode group) => Streets(group).SelectMany(s => Items(s, "Visits"));
            JsonObject Group(string groupId) => Items(data, "Groups").FirstOrDefault(g => (string)g["Id"] == groupId);

            // Sets the State of the street or visit with the given id in the group, when it is in the state the change starts from.
            IResult Change(string groupId, Func<JsonNode, IEnumerable<JsonObject>> items, string id, int from, int to)
            {
                lock (data)
                {
                    var group = Group(groupId);
                    var item = group == null ? null : items(group).FirstOrDefault(x => (string)x["Id"] == id);
                    if (item == null)
                    {
                        return Results.NotFound();
                    }

                    if (((int?)item["State"] ?? 0) != from)
                    {
                        return Results.Conflict();
                    }

                    item["State"] = to;
                    return Results.Ok();
                }
            }

            api.MapGet("v2/app", () =>
            {
                lock (data)
                {
                    return Results.Text(data.ToJsonString(), "application/json");
                }
            });

            api.MapPost("v2/app/pushtoken", (PushTokenBody body) =>
            {
                Console.WriteLine($"pushtoken: platform={body.DevicePlatform} token={body.PushToken}");
                return Results.Ok();
            });

            api.MapPost("v2/app/setlocation/{groupId}", (string groupId, GeocoordinateBody body) =>
            {
                lock (data)
                {
                    if (Group(groupId) == null)
                    {
                        return Results.NotFound();
                    }
                }

                Console.WriteLine(string.Create(CultureInfo.InvariantCulture, $"location: group={groupId} latitude={body.Latitude} longitude={body.Longitude}"));
                return Results.Ok();
            });

            // Street: None (0) -> InProgress (1) -> Completed (2).
            api.MapPost("v1/app/street/{id}/{change}/group/{groupId}", (string id, string change, string groupId) => change switch
            {
                "inprogress" => Change(groupId, Streets, id, 0, 1),
                "complete" => Change(groupId, Streets, id, 1, 2),
                _ => Results.NotFound()
            });

            // Visit: None (0) -> Completed (1) or NotMet (2).
            api.MapPost("v1/app/visit/{id}/{change}/group/{groupId}", (string id, string change, string groupId) => change switch
            {
                "complete" => Change(groupId, Visits, id, 0, 1),
                "notmet" => Change(groupId, Visits, id, 0, 2),
                _ => Results.NotFound()
            });

            app.Start();
            return app;
        }

        private static string NewId() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(24));

        // Moves every date-time string ("yyyy-MM-ddT...") by the given number of days, keeping time of day and offset.
        private static void ShiftDates(JsonNode node, int days)
        {
            if (node is JsonArray array)
            {
                foreach (var item in array)
                {
                    ShiftDates(item, days);
                }
            }
            else if (node is JsonObject obj)
            {
                foreach (var (name, value) in obj.ToList())
                {
                    if (value is JsonValue v && v.TryGetValue(out string text) && Regex.IsMatch(text, @"^\d{4}-\d\d-\d\dT"))
                    {
                        obj[name] = DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).AddDays(days).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        ShiftDates(value, days);
                    }
                }
            }
        }
    }
}
