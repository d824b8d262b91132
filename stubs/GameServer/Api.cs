// Stand-in for the game server: the request plumbing. Each API call runs under one lock on the store,
// checks the client's MAC signature where the task sends one, and answers JSON, 204 or an error body
// ({"error":{"code","message"}}) that the client's NetworkManager reads.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    class ApiError : Exception
    {
        public int Status, Code;
        public ApiError(int status, int code, string message) : base(message) { Status = status; Code = code; }
    }

    class Call
    {
        public HttpContext Ctx;
        public JsonObject Body;
        public Player Player;
        public Store Store;

        public string Route(string name) { return Ctx.Request.RouteValues[name] as string; }
        public int RouteInt(string name) { return int.TryParse(Route(name), out var v) ? v : throw new ApiError(404, 404000, "not found"); }
        public ulong RouteId(string name) { return ulong.TryParse(Route(name), out var v) ? v : throw new ApiError(404, 404000, "not found"); }
        public string Str(string name) { return Body[name]?.ToString(); }
        public int Int(string name, int fallback = 0) { return Json.Int(Body[name], fallback); }
        public List<ulong> Ids(string name) { return (Body[name] as JsonArray ?? new JsonArray()).Select(n => (ulong)Json.Long(n)).ToList(); }

        /// <summary>A random source fixed by the player, the request kind and how many such requests came before.</summary>
        public Random Random(string kind)
        {
            var count = Player.Bump("rng:" + kind);
            var seed = (int)(Player.Id % 1000003);
            foreach (var c in kind)
                seed = seed * 31 + c;
            return new Random((seed * 31 + count) & 0x7fffffff);
        }
    }

    static class Api
    {
        public static Store Store;
        public static IConfiguration Config;

        public static void Map(WebApplication app, string method, string pattern, Func<Call, JsonNode> handler, bool auth = true)
        {
            app.MapMethods(pattern, new[] { method }, (HttpContext ctx) => Handle(ctx, handler, auth));
        }

        static async Task Handle(HttpContext ctx, Func<Call, JsonNode> handler, bool auth)
        {
            ctx.Response.Headers["X-AssetVersion"] = Store.Seed["assetVersion"].ToString();
            var maintenance = Config["maintenance"];
            if (!string.IsNullOrEmpty(maintenance))
            {
                ctx.Response.StatusCode = 503;
                ctx.Response.Headers["Retry-After"] = "60";
                await Write(ctx, new JsonObject { ["maintenance"] = new JsonObject { ["message"] = maintenance } });
                return;
            }
            JsonObject body = null;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            {
                var text = await reader.ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                    body = JsonNode.Parse(text) as JsonObject;
            }
            int status;
            JsonNode result;
            lock (Store)
            {
                // A retried change (same X-RequestVersion) gets the first answer again instead of running twice.
                var version = ctx.Request.Headers["X-RequestVersion"].ToString();
                var key = auth && ctx.Request.Method != "GET" && version != "" ? ctx.Request.Method + " " + ctx.Request.Path + " " + version : null;
                try
                {
                    var call = new Call { Ctx = ctx, Body = body ?? new JsonObject(), Store = Store };
                    if (auth)
                        call.Player = Authenticate(ctx);
                    if (key != null && call.Player.Answers.TryGetValue(key, out var answer))
                        (status, result) = answer;
                    else
                    {
                        result = handler(call);
                        status = result == null ? 204 : 200;
                        if (key != null)
                        {
                            if (call.Player.Answers.Count >= 100)
                                call.Player.Answers.Clear();
                            call.Player.Answers[key] = (status, result?.DeepClone());
                        }
                    }
                }
                catch (ApiError e)
                {
                    status = e.Status;
                    result = new JsonObject { ["error"] = new JsonObject { ["code"] = e.Code, ["message"] = e.Message } };
                }
            }
            ctx.Response.StatusCode = status;
            if (result != null)
                await Write(ctx, result);
        }

        static readonly System.Text.Json.JsonSerializerOptions Options = new System.Text.Json.JsonSerializerOptions
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        static Task Write(HttpContext ctx, JsonNode node)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(node.ToJsonString(Options));
        }

        /// <summary>
        /// The client's header is `MAC id="token", nonce="ts:random", ts="ts", mac="base64"`, the MAC an
        /// HMAC-SHA256 with the token's secret over ts, nonce, method, path and query, host and the
        /// signature port, each ending in a newline, and one newline more. The port is the client's
        /// setting (3001 once NetworkManager is up, 0 before), the server's own or one of the seed's.
        /// </summary>
        static Player Authenticate(HttpContext ctx)
        {
            var header = ctx.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("MAC "))
                throw new ApiError(401, 180001, "authorization required");
            var fields = new Dictionary<string, string>();
            foreach (var part in header.Substring(4).Split(','))
            {
                var pair = part.Trim().Split('=', 2);
                if (pair.Length == 2)
                    fields[pair[0]] = pair[1].Trim('"');
            }
            if (!fields.TryGetValue("id", out var id) || !Store.Tokens.TryGetValue(id, out var token)
                || token.ExpiresAt < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                throw new ApiError(401, 180001, "token expired");
            var request = ctx.Request;
            var ports = new[] { 3001, 0, request.Host.Port ?? 80 }.Concat(Store.Seed["signaturePorts"].AsArray().Select(n => (int)n));
            foreach (var port in ports.Distinct())
            {
                var signed = string.Join("\n", fields.GetValueOrDefault("ts"), fields.GetValueOrDefault("nonce"), request.Method,
                    request.Path + request.QueryString, request.Host.Host, port) + "\n\n";
                using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(token.Secret));
                if (Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))) == fields.GetValueOrDefault("mac"))
                    return Store.Players[token.PlayerId];
            }
            throw new ApiError(401, 180001, "signature mismatch");
        }
    }

    static class Json
    {
        public static int Int(JsonNode node, int fallback = 0)
        {
            if (node is JsonValue value)
            {
                if (value.TryGetValue<int>(out var i)) return i;
                if (value.TryGetValue<long>(out var l)) return (int)l;
                if (value.TryGetValue<ulong>(out var u)) return (int)u;
                if (value.TryGetValue<double>(out var d)) return (int)d;
                if (value.TryGetValue<string>(out var s) && int.TryParse(s, out i)) return i;
            }
            return fallback;
        }

        public static long Long(JsonNode node)
        {
            if (node is JsonValue value)
            {
                if (value.TryGetValue<long>(out var l)) return l;
                if (value.TryGetValue<int>(out var i)) return i;
                if (value.TryGetValue<ulong>(out var u)) return (long)u;
                if (value.TryGetValue<uint>(out var ui)) return ui;
                if (value.TryGetValue<double>(out var d)) return (long)d;
                if (value.TryGetValue<string>(out var s) && long.TryParse(s, out l)) return l;
            }
            return 0;
        }

        public static JsonNode Copy(JsonNode node) { return node?.DeepClone(); }

        public static JsonArray Array<T>(IEnumerable<T> items) where T : JsonNode
        {
            var array = new JsonArray();
            foreach (var item in items)
                array.Add(item.DeepClone());
            return array;
        }

        public static IEnumerable<JsonObject> Objects(JsonNode node)
        {
            return (node as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
