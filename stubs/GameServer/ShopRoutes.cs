// Stand-in for the game server: gachas (drawn with a seeded random), the shop, and the store's star
// products, which answer as an unpaid store: no payment order exists and no receipt verifies.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class ShopRoutes
    {
        static readonly string[] Rarities = { "ssr", "sr", "r" };

        public static void Map(WebApplication app)
        {
            Api.Map(app, "GET", "/gachas", c => new JsonObject
            {
                ["gachas"] = new JsonArray(Json.Objects(c.Store.Seed["gachas"]).Select(g => (JsonNode)new JsonObject
                {
                    ["id"] = g["id"].DeepClone(),
                    ["title"] = g["title"].DeepClone(),
                    ["description"] = g["description"].DeepClone(),
                    ["episodeId"] = Json.Copy(g["episodeId"]),
                    ["endAt"] = Json.Now() + 30 * 86400,
                    ["category"] = g["category"].DeepClone(),
                    ["variations"] = new JsonArray(Json.Objects(g["variations"]).Select(v => (JsonNode)Variation(c.Player, v)).ToArray()),
                }).ToArray()),
            });
            Api.Map(app, "GET", "/gachas/{id}/lineup", c =>
            {
                var gacha = Gacha(c);
                var lineup = new JsonObject { ["rarities"] = gacha["rarities"].DeepClone() };
                var names = new[] { "ssRareCharacters", "sRareCharacters", "rareCharacters" };
                for (var i = 0; i < Rarities.Length; i++)
                {
                    var members = Json.Objects(gacha["characters"]).Where(m => m["rarity"].ToString() == Rarities[i]).ToList();
                    var rate = Json.Int(gacha["rarities"][Rarities[i]]);
                    lineup[names[i]] = new JsonArray(members.Select(m => (JsonNode)new JsonObject
                    {
                        ["characterId"] = m["characterId"].DeepClone(),
                        ["probability"] = Math.Round(rate / (double)members.Count, 3),
                    }).ToArray());
                }
                lineup["fixCharacters"] = null;
                return lineup;
            });
            Api.Map(app, "GET", "/gachas/{id}/pickup", c => new JsonObject
            {
                ["characters"] = new JsonArray(Gacha(c)["pickup"].AsArray().Select(id => (JsonNode)new JsonObject
                {
                    ["characterId"] = id.DeepClone(),
                    ["isNew"] = !c.Player.Characters.Any(o => Json.Int(o["characterId"]) == (int)id),
                }).ToArray()),
            });
            Api.Map(app, "POST", "/gachas/{id}/variations", Draw);
            // The page that the gacha's detail dialog shows in its web view.
            app.MapGet("/gachas/{id}/detail", (int id) =>
            {
                var gacha = Json.Objects(Api.Store.Seed["gachas"]).FirstOrDefault(g => Json.Int(g["id"]) == id);
                if (gacha == null)
                    return Results.NotFound();
                var rates = string.Join("", Rarities.Select(r => "<li>" + r.ToUpperInvariant() + " " + gacha["rarities"][r] + "%</li>"));
                return Results.Content("<html><body><h1>" + System.Net.WebUtility.HtmlEncode(gacha["title"].ToString()) + "</h1><p>"
                    + System.Net.WebUtility.HtmlEncode(gacha["description"].ToString()) + "</p><ul>" + rates + "</ul></body></html>", "text/html; charset=utf-8");
            });

            Api.Map(app, "GET", "/shop/products", c => new JsonObject
            {
                ["shopProducts"] = new JsonArray(Json.Objects(c.Store.Seed["shopProducts"]).Select(product =>
                {
                    var info = product.DeepClone().AsObject();
                    info["boughtCount"] = c.Player.Count("shop:" + product["id"]);
                    info["endAt"] = Json.Now() + 30 * 86400;
                    return (JsonNode)info;
                }).ToArray()),
            });
            Api.Map(app, "PUT", "/shop/products/{id}", c =>
            {
                var product = Json.Objects(c.Store.Seed["shopProducts"]).FirstOrDefault(p => Json.Int(p["id"]) == c.RouteInt("id"))
                    ?? throw new ApiError(404, 404601, "no such product");
                var total = Json.Int(product["totalCount"]);
                if (total > 0 && c.Player.Count("shop:" + product["id"]) >= total)
                    throw new ApiError(400, 400601, "sold out");
                c.Store.Spend(c.Player, product["pointResourceType"].ToString(), Json.Long(product["pointResourceAmount"]));
                c.Player.Bump("shop:" + product["id"]);
                var content = product["content"];
                var characters = new JsonArray();
                var items = new JsonArray();
                c.Store.Grant(c.Player, content["giftableType"].ToString(), Json.Int(content["giftableId"]), Json.Int(content["amount"]), characters, items,
                    Math.Max(1, Json.Int(content["characterLevel"])));
                return new JsonObject { ["user"] = c.Player.User.DeepClone(), ["characters"] = characters, ["items"] = items };
            });

            foreach (var store in new[] { "googleplay", "itunes" })
            {
                Api.Map(app, "GET", "/shop/" + store + "/products", c => new JsonObject { ["shopStarProducts"] = Json.Copy(c.Store.Seed["starProducts"]) });
                Api.Map(app, "POST", "/shop/" + store + "/products", c => throw new ApiError(400, 170001, "the receipt is not verified: nothing was paid"));
                Api.Map(app, "GET", "/iap_rails/" + store + "_payment_orders", c => new JsonObject { ["googleplayPaymentOrders"] = new JsonArray() });
            }
        }

        static JsonObject Gacha(Call c)
        {
            return Json.Objects(c.Store.Seed["gachas"]).FirstOrDefault(g => Json.Int(g["id"]) == c.RouteInt("id")) ?? throw new ApiError(404, 404602, "no such gacha");
        }

        static string Today() { return DateTime.UtcNow.ToString("yyyy-MM-dd"); }

        static JsonObject Variation(Player p, JsonObject v)
        {
            var id = v["id"].ToString();
            var daily = v["daily"] == null ? 99 : Json.Int(v["daily"]) - p.Count("draw:" + id + ":" + Today());
            var total = v["total"] == null ? null : (int?)(Json.Int(v["total"]) - p.Count("draw:" + id));
            return new JsonObject
            {
                ["id"] = v["id"].DeepClone(), ["type"] = v["type"].DeepClone(), ["resourceType"] = v["resourceType"].DeepClone(),
                ["resourceId"] = Json.Copy(v["resourceId"]), ["purchasedStarOnly"] = v["purchasedStarOnly"].DeepClone(),
                ["packCount"] = v["packCount"].DeepClone(), ["currentDiscount"] = v["cost"].DeepClone(),
                // No limit at all is no drawLimits, as the client reads it.
                ["drawLimits"] = v["daily"] == null && total == null ? null : new JsonObject { ["total"] = total, ["today"] = Math.Max(0, daily) },
            };
        }

        /// <summary>Each of the pack's draws picks a rarity by the gacha's rates, then one of that rarity's characters.</summary>
        static JsonNode Draw(Call c)
        {
            var gacha = Gacha(c);
            var v = Json.Objects(gacha["variations"]).FirstOrDefault(x => Json.Int(x["id"]) == c.Int("id")) ?? throw new ApiError(404, 404603, "no such variation");
            var limits = Variation(c.Player, v)["drawLimits"];
            if (limits != null && (Json.Int(limits["today"]) < 1 || (limits["total"] != null && Json.Int(limits["total"]) < 1)))
                throw new ApiError(400, 400602, "no draws left");
            var pack = Json.Int(v["packCount"], 1);
            if (c.Player.Characters.Count + pack > c.Player.Get("characterCapacity"))
                throw new ApiError(400, 400603, "no room for more characters");
            var items = new JsonArray();
            // A shortage answers the codes that the client's gacha top handles itself: 120000 stars, 120001 tickets.
            try
            {
                if (Json.Int(v["resourceType"]) == 1)
                    c.Store.SpendItem(c.Player, "GachaTicket", Json.Int(v["resourceId"]), Json.Int(v["cost"]), items);
                else
                    c.Store.Spend(c.Player, (bool)v["purchasedStarOnly"] ? "PurchasedStar" : "Star", Json.Int(v["cost"]));
            }
            catch (ApiError e) when (e.Code == 400201 || e.Code == 400204)
            {
                throw new ApiError(400, e.Code == 400201 ? 120000 : 120001, e.Message);
            }
            c.Player.Bump("draw:" + v["id"] + ":" + Today());
            c.Player.Bump("draw:" + v["id"]);
            c.Player.Bump("gachaDraws");
            var random = c.Random("gacha" + gacha["id"]);
            var characters = new JsonArray();
            for (var i = 0; i < pack; i++)
            {
                var roll = random.NextDouble() * Rarities.Sum(r => Json.Int(gacha["rarities"][r]));
                var rarity = Rarities.Last();
                foreach (var r in Rarities)
                {
                    roll -= Json.Int(gacha["rarities"][r]);
                    if (roll < 0) { rarity = r; break; }
                }
                var members = Json.Objects(gacha["characters"]).Where(m => m["rarity"].ToString() == rarity).ToList();
                characters.Add(c.Store.NewCharacter(c.Player, Json.Int(members[random.Next(members.Count)]["characterId"])).DeepClone());
            }
            return new JsonObject { ["user"] = c.Player.User.DeepClone(), ["items"] = items, ["characters"] = characters };
        }
    }
}
