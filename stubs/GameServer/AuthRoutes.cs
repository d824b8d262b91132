// Stand-in for the game server: sign-up, log-in (with the SafetyNet stand-in's statement checked) and the
// device transfer by e-mail and password. Mails are not sent: their codes are written to the console.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    static class AuthRoutes
    {
        public static void Map(WebApplication app)
        {
            Api.Map(app, "POST", "/auth/registers", c => new JsonObject { ["identifier"] = NewDevice(c.Store, c.Store.NewPlayer()) }, false);
            Api.Map(app, "POST", "/auth/login", Login, false);
            Api.Map(app, "POST", "/auth/email_tokens", c =>
            {
                var email = c.Str("email");
                var password = c.Str("password");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) || password != c.Str("password_confirmation"))
                    throw new ApiError(400, 400301, "email and password required");
                if (c.Store.Players.Values.Any(p => p.TransferEmail == email && p.Id != c.Player.Id))
                    throw new ApiError(400, 400302, "email already used");
                var code = Code(c.Random("mail"));
                c.Store.EmailCodes[code] = (c.Player.Id, email, password);
                Console.WriteLine("mail to {0}: confirmation code {1}", email, code);
                return null;
            });
            Api.Map(app, "POST", "/auth/email_tokens/confirm", c =>
            {
                if (!c.Store.EmailCodes.Remove(c.Str("token") ?? "", out var pending) || pending.PlayerId != c.Player.Id)
                    throw new ApiError(400, 400303, "wrong code");
                c.Player.TransferEmail = pending.Email;
                c.Player.TransferPassword = pending.Password;
                return null;
            });
            Api.Map(app, "POST", "/user/pretransfer/validate", c =>
            {
                var p = Find(c);
                return new JsonObject
                {
                    ["user"] = new JsonObject
                    {
                        ["id"] = p.Id, ["youthRank"] = p.User["youthRank"].DeepClone(), ["fullName"] = p.User["fullName"].DeepClone(), ["platform"] = "android",
                    },
                };
            }, false);
            Api.Map(app, "POST", "/auth/transfers/email", c =>
            {
                var p = Find(c);
                // The account moves: the devices that held it, and their tokens, lose it.
                foreach (var key in c.Store.Devices.Where(d => d.Value.PlayerId == p.Id).Select(d => d.Key).ToList())
                    c.Store.Devices.Remove(key);
                foreach (var key in c.Store.Tokens.Where(t => t.Value.PlayerId == p.Id).Select(t => t.Key).ToList())
                    c.Store.Tokens.Remove(key);
                return new JsonObject { ["userId"] = p.Id, ["identifier"] = NewDevice(c.Store, p) };
            }, false);
            Api.Map(app, "POST", "/auth/reissue_tokens", c =>
            {
                var id = (ulong)c.Int("user_id");
                // The client's reissue screen knows the address only: the user id goes as 0.
                var p = c.Store.Players.Values.FirstOrDefault(o => o.TransferEmail != null && o.TransferEmail == c.Str("email") && (id == 0 || o.Id == id));
                if (p != null)
                {
                    var code = Code(new Random((int)p.Id * 7919 + p.Bump("reissue")));
                    c.Store.ReissueCodes[code] = p.Id;
                    Console.WriteLine("mail to {0}: password reset code {1}", p.TransferEmail, code);
                    return null;
                }
                throw new ApiError(400, 400304, "no such user and email");
            }, false);
            Api.Map(app, "POST", "/auth/reissue_tokens/reissue", c =>
            {
                var password = c.Str("password");
                if (string.IsNullOrEmpty(password) || password != c.Str("password_confirmation"))
                    throw new ApiError(400, 400305, "passwords differ");
                if (!c.Store.ReissueCodes.Remove(c.Str("token") ?? "", out var id))
                    throw new ApiError(400, 400303, "wrong code");
                c.Store.Players[id].TransferPassword = password;
                return null;
            }, false);
        }

        static string NewDevice(Store store, Player p)
        {
            var key = Guid.NewGuid().ToString("N");
            var secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            store.Devices[key] = (p.Id, secret);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(key + ":" + secret));
        }

        static string Code(Random random) { return random.Next(100000, 1000000).ToString(); }

        static Player Find(Call c)
        {
            var email = c.Str("email");
            var p = c.Store.Players.Values.FirstOrDefault(o => o.TransferEmail != null && o.TransferEmail == email && o.TransferPassword == c.Str("password"));
            return p ?? throw new ApiError(400, 400306, "wrong email or password");
        }

        /// <summary>
        /// The grant is `Basic base64("secret:key")` (the identifier's parts swapped); the SafetyNet statement
        /// is header.payload.signature, base64url each, the signature SHA-256 of "header.payload", the payload
        /// naming the nonce sent beside it.
        /// </summary>
        static JsonNode Login(Call c)
        {
            var header = c.Ctx.Request.Headers.Authorization.ToString();
            string[] grant = null;
            if (header.StartsWith("Basic "))
            {
                try { grant = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':'); }
                catch (FormatException) { }
            }
            if (grant == null || grant.Length != 2 || !c.Store.Devices.TryGetValue(grant[1], out var device) || device.Secret != grant[0])
                throw new ApiError(401, 180002, "identifier is broken");
            var jws = (c.Str("jws") ?? "").Split('.');
            var nonce = c.Str("nonce");
            var valid = jws.Length == 3 && !string.IsNullOrEmpty(nonce)
                && Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(jws[0] + "." + jws[1]))) == jws[2];
            if (valid)
            {
                try { valid = JsonNode.Parse(Encoding.UTF8.GetString(FromBase64Url(jws[1])))?["nonce"]?.ToString() == nonce; }
                catch (Exception) { valid = false; }
            }
            if (!valid)
                throw new ApiError(401, 180004, "attestation failed");
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            var secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            var expiresIn = 3600;
            c.Store.Tokens[token] = new Token { PlayerId = device.PlayerId, Secret = secret, ExpiresAt = Json.Now() + expiresIn };
            return new JsonObject
            {
                ["accessToken"] = token, ["tokenType"] = "mac", ["secret"] = secret, ["algorithm"] = "hmac-sha-256", ["expiresIn"] = expiresIn,
            };
        }

        static string Base64Url(byte[] bytes) { return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_'); }

        static byte[] FromBase64Url(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text + new string('=', (4 - text.Length % 4) % 4));
        }
    }
}
