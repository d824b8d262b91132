// Stand-in for the game server: the player's characters (level-up, awakening, sale, skills, favourites)
// and the team order.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class CharacterRoutes
    {
        public static void Map(WebApplication app)
        {
            Api.Map(app, "GET", "/characters", c => new JsonObject { ["characters"] = Json.Array(c.Player.Characters) });
            Api.Map(app, "GET", "/character/levelup_campaigns", c => new JsonObject { ["levelupCampaign"] = Json.Copy(c.Store.Seed["levelupCampaign"]) });
            Api.Map(app, "PUT", "/characters/{id}/levelup", Levelup);
            Api.Map(app, "PUT", "/characters/{id}/awakenings/{awakening}", Awake);
            Api.Map(app, "PUT", "/characters/sell", c =>
            {
                var stuffs = Stuffs(c, c.Ids("stuffs"), 0);
                // As the client's sale preview (CharacterSellPrices): the price and a sum for each level above 1.
                foreach (var stuff in stuffs)
                    c.Player.Add("clubBudget", Json.Int(c.Store.Master(Json.Int(stuff["characterId"]))["sellPrice"]) + (Json.Int(stuff["level"]) - 1) * Json.Int(c.Store.Seed["sellClubBudgetPerLevel"]));
                c.Player.Characters.RemoveAll(stuffs.Contains);
                RemoveFromOrder(c.Player, stuffs);
                return null;
            });
            Api.Map(app, "PUT", "/characters/{id}/skills/{skill}", Skill);
            Api.Map(app, "PUT", "/characters/favorite", c =>
            {
                foreach (var character in c.Player.Characters)
                {
                    var id = (ulong)Json.Long(character["id"]);
                    if (c.Ids("favorites").Contains(id)) character["favorite"] = true;
                    if (c.Ids("unfavorites").Contains(id)) character["favorite"] = false;
                }
                return null;
            });
            Api.Map(app, "GET", "/order", c => new JsonObject { ["order"] = c.Player.Order.DeepClone() });
            Api.Map(app, "PATCH", "/order", c =>
            {
                var order = c.Body["order"] as JsonObject ?? throw new ApiError(400, 400501, "order required");
                var members = Json.Objects(order["characters"]).ToList();
                var ids = members.Select(m => (ulong)Json.Long(m["id"])).ToList();
                ids.ForEach(id => c.Player.Character(id));
                var positions = members.Select(m => Json.Int(m["position"])).Where(p => p > 0).ToList();
                if (ids.Distinct().Count() != ids.Count || positions.Distinct().Count() != positions.Count || positions.Count != 9)
                    throw new ApiError(400, 400502, "an order takes nine players in nine positions");
                if (!ids.Contains((ulong)Json.Long(order["captainId"])))
                    throw new ApiError(400, 400503, "the captain is not in the order");
                c.Player.Order = new JsonObject
                {
                    ["characters"] = new JsonArray(members.Select(m => (JsonNode)new JsonObject
                    {
                        ["id"] = m["id"].DeepClone(), ["battingOrder"] = Json.Int(m["battingOrder"]), ["position"] = Json.Int(m["position"]), ["pitcherTurn"] = Json.Int(m["pitcherTurn"]),
                    }).ToArray()),
                    ["captainId"] = Json.Long(order["captainId"]),
                };
                return new JsonObject { ["order"] = c.Player.Order.DeepClone() };
            });
        }

        /// <summary>The material characters: owned, not the base, not the captain and not in the starting order.</summary>
        static List<JsonObject> Stuffs(Call c, IEnumerable<ulong> ids, ulong baseId)
        {
            var starting = Json.Objects(c.Player.Order["characters"]).Where(m => Json.Int(m["position"]) > 0).Select(m => (ulong)Json.Long(m["id"])).ToHashSet();
            starting.Add((ulong)Json.Long(c.Player.Order["captainId"]));
            var stuffs = new List<JsonObject>();
            foreach (var id in ids.Distinct())
            {
                if (id == baseId || starting.Contains(id))
                    throw new ApiError(400, 400504, "character " + id + " can't be used");
                stuffs.Add(c.Player.Character(id));
            }
            return stuffs;
        }

        static void RemoveFromOrder(Player p, IEnumerable<JsonObject> stuffs)
        {
            var ids = stuffs.Select(s => Json.Long(s["id"])).ToHashSet();
            var kept = Json.Objects(p.Order["characters"]).Where(m => !ids.Contains(Json.Long(m["id"]))).Select(m => (JsonNode)m.DeepClone()).ToArray();
            p.Order["characters"] = new JsonArray(kept);
        }

        static JsonNode Levelup(Call c)
        {
            var s = c.Store;
            var character = c.Player.Character(c.RouteId("id"));
            var stuffs = Stuffs(c, c.Ids("stuffs"), (ulong)Json.Long(character["id"]));
            if (stuffs.Count == 0)
                throw new ApiError(400, 400505, "no materials");
            var excesses = c.Body["excesses"] as JsonObject ?? new JsonObject();
            var mine = character["excesses"].AsObject();
            if (mine.Sum(pair => Json.Int(pair.Value)) + excesses.Sum(pair => Json.Int(pair.Value)) > 8 || excesses.Any(pair => !mine.ContainsKey(pair.Key)))
                throw new ApiError(400, 400506, "too many excesses");
            var combine = s.Constants["character"]["combine"];
            s.Spend(c.Player, "ClubBudget", Json.Int(character["level"]) * Json.Int(combine["clubBudgetPerLevel"]) * stuffs.Count);
            var campaign = s.Seed["levelupCampaign"];
            var baseMaster = s.Master(Json.Int(character["characterId"]));
            double exp = 0;
            foreach (var stuff in stuffs)
            {
                // As the client's preview (Character.GetLevelupExp): the bonuses are factors, cut to whole exp after each step.
                var master = s.Master(Json.Int(stuff["characterId"]));
                double one = Json.Int(master["baseCombineExp"]);
                foreach (var (field, bonus) in new[] { ("element", "sameElementExpBonus"), ("profileId", "sameProfileExpBonus"), ("groupId", "sameGroupExpBonus") })
                    if (Json.Int(master[field]) == Json.Int(baseMaster[field]))
                        one *= (double)combine[bonus];
                one = (int)one;
                one = (int)(one * (1 + (Json.Int(stuff["level"]) - 1) / (s.MaxLevel(master) * 3d)));
                if (campaign != null)
                    one = (int)(one * Json.Int(campaign["expBonus"]) / 100d);
                exp += one;
            }
            var roll = c.Random("levelup").NextDouble();
            var quality = roll < 0.05 ? "Super" : roll < 0.2 ? "Great" : "Normal";
            exp *= quality == "Super" ? 2 : quality == "Great" ? 1.5 : 1;
            foreach (var pair in excesses)
                mine[pair.Key] = Json.Int(mine[pair.Key]) + Json.Int(pair.Value);
            c.Player.Characters.RemoveAll(stuffs.Contains);
            RemoveFromOrder(c.Player, stuffs);
            s.AddExp(character, (int)exp);
            return new JsonObject { ["character"] = character.DeepClone(), ["levelupQuality"] = quality };
        }

        static JsonNode Awake(Call c)
        {
            var s = c.Store;
            var character = c.Player.Character(c.RouteId("id"));
            var awakenings = Json.Objects(s.Seed["awakenings"]).ToList();
            var awakening = awakenings.FirstOrDefault(a => Json.Int(a["id"]) == c.RouteInt("awakening"))
                ?? awakenings.FirstOrDefault(a => Json.Int(a["baseCharacterId"]) == Json.Int(character["characterId"]));
            if (awakening == null || Json.Int(awakening["baseCharacterId"]) != Json.Int(character["characterId"]))
                throw new ApiError(400, 400507, "this character can't awaken");
            var stuffs = Stuffs(c, c.Ids("character_stuffs"), (ulong)Json.Long(character["id"]));
            if (stuffs.Count < Json.Int(awakening["materialCount"]))
                throw new ApiError(400, 400508, "not enough material characters");
            var items = new JsonArray();
            foreach (var item in Json.Objects(awakening["items"]))
                s.SpendItem(c.Player, item["itemType"].ToString(), Json.Int(item["itemId"]), Json.Int(item["amount"]), items);
            s.Spend(c.Player, "ClubBudget", Json.Int(awakening["clubBudget"]));
            c.Player.Characters.RemoveAll(stuffs.Contains);
            RemoveFromOrder(c.Player, stuffs);
            character["characterId"] = awakening["awakedCharacterId"].DeepClone();
            character["awakedCount"] = Json.Int(character["awakedCount"]) + 1;
            s.SetLevel(character, Json.Int(character["level"]));
            return new JsonObject { ["character"] = character.DeepClone(), ["user"] = c.Player.User.DeepClone(), ["items"] = items };
        }

        /// <summary>
        /// Raises a skill to another level of its group (or learns one), paid in soul stones (resource 0;
        /// small to level 2, medium to 3, large above) or in stars (resource 1).
        /// </summary>
        static JsonNode Skill(Call c)
        {
            var s = c.Store;
            var character = c.Player.Character(c.RouteId("id"));
            var skillId = c.RouteInt("skill");
            var levelTo = c.Int("levelTo");
            var skills = Json.Objects(s.Seed["skills"]).ToList();
            var master = skills.FirstOrDefault(k => Json.Int(k["id"]) == skillId) ?? throw new ApiError(400, 400509, "unknown skill");
            var target = skills.FirstOrDefault(k => Json.Int(k["group"]) == Json.Int(master["group"]) && Json.Int(k["level"]) == levelTo)
                ?? throw new ApiError(400, 400510, "no such skill level");
            var steps = Math.Max(1, levelTo - Json.Int(master["level"]));
            var cost = s.Seed["skillCost"];
            if (c.Int("resource") == 1)
                s.Spend(c.Player, "Star", Json.Int(cost["stars"]) * steps);
            else
                s.AddSkillPoints(c.Player, levelTo <= 2 ? "small" : levelTo == 3 ? "medium" : "large", -Json.Int(cost["points"]) * steps);
            var owned = Json.Objects(character["skills"]).FirstOrDefault(k => Json.Int(k["skillId"]) == skillId);
            if (owned != null)
                owned["skillId"] = target["id"].DeepClone();
            else
                character["skills"].AsArray().Add(new JsonObject { ["skillId"] = target["id"].DeepClone(), ["isInborn"] = false });
            return new JsonObject { ["user"] = c.Player.User.DeepClone(), ["character"] = character.DeepClone() };
        }
    }
}
