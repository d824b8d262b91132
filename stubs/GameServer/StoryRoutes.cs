// Stand-in for the game server: main, event and character stories. In each chapter the sections open one
// after another: read ones are Read (2), the next one Unread (1), the rest Revealed (0). Reading a section
// the first time grants its reward.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class StoryRoutes
    {
        const int Revealed = 0, Unread = 1, Read = 2;

        public static void Map(WebApplication app)
        {
            foreach (var kind in new[] { "main", "event" })
            {
                var seedName = kind + "Stories";
                Api.Map(app, "GET", "/" + kind + "_stories", c => new JsonObject
                {
                    ["chapters"] = new JsonArray(Json.Objects(c.Store.Seed[seedName]).Select(chapter => (JsonNode)new JsonObject
                    {
                        ["id"] = chapter["id"].DeepClone(),
                        ["priority"] = chapter["priority"].DeepClone(),
                        ["displayNew"] = Sections(c, kind, chapter).Any(s => Json.Int(s["state"]) == Unread),
                        ["isEventBeingHeld"] = kind == "event",
                    }).ToArray()),
                });
                Api.Map(app, "GET", "/" + kind + "_stories/{id}/sections", c =>
                {
                    var chapter = Json.Objects(c.Store.Seed[seedName]).FirstOrDefault(ch => Json.Int(ch["id"]) == c.RouteInt("id"))
                        ?? throw new ApiError(404, 404701, "no such chapter");
                    return new JsonObject { ["sections"] = new JsonArray(Sections(c, kind, chapter).ToArray()) };
                });
                Api.Map(app, "PATCH", "/" + kind + "_stories/sections/{id}", c =>
                {
                    var id = c.RouteInt("id");
                    var section = Json.Objects(c.Store.Seed[seedName]).SelectMany(ch => Sections(c, kind, ch)).OfType<JsonObject>()
                        .FirstOrDefault(s => Json.Int(s["id"]) == id) ?? throw new ApiError(404, 404702, "no such section");
                    if (Json.Int(section["state"]) == Revealed)
                        throw new ApiError(400, 400701, "the section is not open yet");
                    return Finish(c, kind + ":" + id, section["reward"] as JsonObject);
                });
            }

            Api.Map(app, "GET", "/character_stories/profiles", c => new JsonObject
            {
                ["profiles"] = new JsonArray(Json.Objects(c.Store.Seed["characterStories"]).Select(profile => (JsonNode)new JsonObject
                {
                    ["characterProfileId"] = profile["characterProfileId"].DeepClone(),
                    ["displayNew"] = Json.Objects(profile["characters"]).Any(ch => CharacterStories(c, ch).Any(s => Json.Int(s["state"]) == Unread)),
                }).ToArray()),
            });
            Api.Map(app, "GET", "/character_stories/profiles/{id}/characters", c =>
            {
                var profile = Json.Objects(c.Store.Seed["characterStories"]).FirstOrDefault(p => Json.Int(p["characterProfileId"]) == c.RouteInt("id"))
                    ?? throw new ApiError(404, 404703, "no such profile");
                return new JsonObject
                {
                    ["characters"] = new JsonArray(Json.Objects(profile["characters"]).Select(ch => (JsonNode)new JsonObject
                    {
                        ["characterId"] = ch["characterId"].DeepClone(),
                        ["stories"] = new JsonArray(CharacterStories(c, ch).ToArray()),
                    }).ToArray()),
                };
            });
            Api.Map(app, "PATCH", "/character_stories/stories/{id}", c =>
            {
                var id = c.RouteInt("id");
                var story = Json.Objects(c.Store.Seed["characterStories"]).SelectMany(p => Json.Objects(p["characters"])).SelectMany(ch => CharacterStories(c, ch))
                    .OfType<JsonObject>().FirstOrDefault(s => Json.Int(s["id"]) == id) ?? throw new ApiError(404, 404704, "no such story");
                if ((bool)story["locked"])
                    throw new ApiError(400, 400702, "the story is locked");
                return Finish(c, "character:" + id, story["reward"] as JsonObject);
            });
        }

        static List<JsonNode> Sections(Call c, string kind, JsonObject chapter)
        {
            var open = true;
            var sections = new List<JsonNode>();
            foreach (var s in Json.Objects(chapter["sections"]))
            {
                var read = c.Player.Count("story:" + kind + ":" + s["id"]) > 0;
                sections.Add(new JsonObject
                {
                    ["id"] = s["id"].DeepClone(),
                    ["state"] = read ? Read : open ? Unread : Revealed,
                    ["episodeId"] = s["episodeId"].DeepClone(),
                    ["reward"] = Json.Copy(s["reward"]),
                    ["unlock"] = null,
                });
                open = open && read;
            }
            return sections;
        }

        static List<JsonNode> CharacterStories(Call c, JsonObject character)
        {
            var owned = c.Player.Characters.Any(o => Json.Int(o["characterId"]) == Json.Int(character["characterId"]));
            return Json.Objects(character["stories"]).Select(s => (JsonNode)new JsonObject
            {
                ["id"] = s["id"].DeepClone(),
                ["episodeId"] = s["episodeId"].DeepClone(),
                ["state"] = c.Player.Count("story:character:" + s["id"]) > 0 ? Read : owned ? Unread : Revealed,
                ["locked"] = !owned,
                ["reward"] = Json.Copy(s["reward"]),
            }).ToList();
        }

        /// <summary>Marks a story read; the first time, its reward goes to the player (point resources) or the gift box.</summary>
        static JsonNode Finish(Call c, string key, JsonObject reward)
        {
            if (c.Player.Bump("story:" + key) == 0 && reward != null)
            {
                var type = reward["giftableType"].ToString();
                if (type.StartsWith("PointResource"))
                    c.Store.Grant(c.Player, type, Json.Int(reward["giftableId"]), Json.Int(reward["quantity"]), null, null);
                else
                    c.Store.AddGift(c.Player, type, Json.Int(reward["giftableId"]), Json.Int(reward["quantity"]), "story reward");
            }
            else
                reward = null;
            return new JsonObject { ["reward"] = Json.Copy(reward), ["user"] = c.Player.User.DeepClone() };
        }

        public static int UnreadCount(Call c, string kind)
        {
            return Json.Objects(c.Store.Seed[kind + "Stories"]).Sum(ch => Sections(c, kind, ch).Count(s => Json.Int(s["state"]) == Unread));
        }

        public static int UnreadCharacterStories(Call c)
        {
            return Json.Objects(c.Store.Seed["characterStories"]).SelectMany(p => Json.Objects(p["characters"])).Sum(ch => CharacterStories(c, ch).Count(s => Json.Int(s["state"]) == Unread));
        }
    }
}
