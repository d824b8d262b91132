// Stand-in for the game server: training (success) stories, their start with the deck and the matches of
// the run, the run's matches, the finish with its points, and the story list of finished runs.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class SuccessRoutes
    {
        public static void Map(WebApplication app)
        {
            Api.Map(app, "GET", "/success/stories", c => new JsonObject
            {
                ["stories"] = new JsonArray(Json.Objects(c.Store.Seed["success"]["stories"]).Select(story =>
                {
                    var id = story["storyId"].ToString();
                    var info = story.DeepClone().AsObject();
                    info["startAt"] = Json.Now() - 86400;
                    info["endAt"] = Json.Now() + 30 * 86400;
                    info["status"] = Json.Int(c.Player.SuccessProgress?["storyId"]) == Json.Int(story["storyId"]) ? 1 : 0;
                    info["preannounce"] = false;
                    info["unlocked"] = Json.Int(story["requireStoryId"]) == 0 || c.Player.Count("successFinish:" + story["requireStoryId"]) > 0;
                    info["playCount"] = c.Player.Count("successPlay:" + id);
                    info["completeCount"] = c.Player.Count("successComplete:" + id);
                    info["finishCount"] = c.Player.Count("successFinish:" + id);
                    info["bestPointGrade"] = c.Player.Count("successGrade:" + id);
                    return (JsonNode)info;
                }).ToArray()),
            });
            Api.Map(app, "GET", "/success/progress", c => c.Player.SuccessProgress?.DeepClone()
                ?? new JsonObject { ["storyId"] = 0, ["status"] = 0, ["matchRecords"] = new JsonArray() });
            Api.Map(app, "GET", "/success/supporters", c =>
            {
                var supporters = c.Store.Others(c.Player).Take(5).Select(p => (JsonNode)new JsonObject
                {
                    ["id"] = p.Id, ["fullName"] = p.User["fullName"].DeepClone(),
                    ["captainCharacter"] = (p.Characters.Find(x => Json.Long(x["id"]) == Json.Long(p.Order["captainId"])) ?? p.Characters[0]).DeepClone(),
                }).ToList();
                var stranger = new Player();
                foreach (var npc in Json.Objects(c.Store.Seed["success"]["supporters"]))
                    supporters.Add(new JsonObject
                    {
                        ["id"] = npc["id"].DeepClone(), ["fullName"] = npc["fullName"].DeepClone(),
                        ["captainCharacter"] = c.Store.NewCharacter(stranger, Json.Int(npc["characterId"]), Json.Int(npc["level"], 1)).DeepClone(),
                    });
                return new JsonObject { ["supporters"] = new JsonArray(supporters.ToArray()) };
            });
            Api.Map(app, "POST", "/success/stories/{id}/start", c =>
            {
                var story = Story(c);
                var id = story["storyId"].ToString();
                if (Json.Int(story["requireStoryId"]) != 0 && c.Player.Count("successFinish:" + story["requireStoryId"]) == 0)
                    throw new ApiError(400, 400901, "the story is locked");
                c.Store.SpendAct(c.Player, Json.Int(story["requireAct"]));
                var run = c.Player.Bump("successPlay:" + id);
                c.Player.SuccessProgress = new JsonObject { ["storyId"] = story["storyId"].DeepClone(), ["status"] = 1, ["matchRecords"] = new JsonArray() };
                var start = c.Store.Seed["success"]["start"].DeepClone().AsObject();
                start["storyId"] = story["storyId"].DeepClone();
                start["specialDeckCards"] = SpecialDeck(c);
                start["matches"] = new JsonArray(Json.Objects(c.Store.Seed["success"]["matches"]).Select(m => (JsonNode)Match(c, m, run)).ToArray());
                return start;
            });
            Api.Map(app, "POST", "/success/matches/{id}/playball", c =>
            {
                var progress = c.Player.SuccessProgress ?? throw new ApiError(400, 400902, "no training under way");
                var seed = Json.Objects(c.Store.Seed["success"]["matches"]).FirstOrDefault(m => Json.Int(m["successMatchId"]) == c.RouteInt("id"))
                    ?? throw new ApiError(404, 404901, "no such match");
                var opponent = Match(c, seed, c.Player.Count("successPlay:" + progress["storyId"]) - 1);
                var result = MatchRoutes.Play(c, opponent["order"].AsObject(), !(bool)opponent["batFirst"], out var won);
                progress["matchRecords"].AsArray().Add(new JsonObject { ["successMatchId"] = seed["successMatchId"].DeepClone(), ["isWon"] = won });
                return result;
            });
            Api.Map(app, "POST", "/success/stories/{id}/finish", Finish);

            Api.Map(app, "GET", "/success_stories", c => new JsonObject
            {
                ["chapters"] = new JsonArray(Json.Objects(c.Store.Seed["success"]["chapters"]).Select(ch => (JsonNode)new JsonObject
                {
                    ["id"] = ch["id"].DeepClone(), ["title"] = ch["title"].DeepClone(), ["characterProfileIds"] = ch["characterProfileIds"].DeepClone(),
                }).ToArray()),
            });
            Api.Map(app, "GET", "/success_stories/{id}/sections", c => new JsonObject { ["sections"] = Sections(c, Chapter(c)["sections"]) });
            Api.Map(app, "GET", "/success_stories/{id}/partner_characters", c =>
            {
                var chapter = Chapter(c);
                return new JsonObject
                {
                    ["partnerCharacters"] = new JsonArray(Json.Objects(chapter["partners"]).Select(p => (JsonNode)new JsonObject
                    {
                        ["characterProfileId"] = p["characterProfileId"].DeepClone(), ["sections"] = Sections(c, p["sections"]),
                    }).ToArray()),
                };
            });
        }

        static JsonObject Story(Call c)
        {
            return Json.Objects(c.Store.Seed["success"]["stories"]).FirstOrDefault(s => Json.Int(s["storyId"]) == c.RouteInt("id")) ?? throw new ApiError(404, 404902, "no such story");
        }

        static JsonObject Chapter(Call c)
        {
            return Json.Objects(c.Store.Seed["success"]["chapters"]).FirstOrDefault(s => Json.Int(s["id"]) == c.RouteInt("id")) ?? throw new ApiError(404, 404903, "no such chapter");
        }

        /// <summary>A section is readable once a run of a story reached its level (the finished runs count as levels).</summary>
        static JsonArray Sections(Call c, JsonNode sections)
        {
            var finished = Json.Objects(c.Store.Seed["success"]["stories"]).Sum(s => c.Player.Count("successFinish:" + s["storyId"]));
            return new JsonArray(Json.Objects(sections).Select(s =>
            {
                var section = s.DeepClone().AsObject();
                section["state"] = finished >= Json.Int(s["level"]) ? 1 : 0;
                return (JsonNode)section;
            }).ToArray());
        }

        /// <summary>The special practice's cards: one for each starting member in batting order, then the supporter's captain's.</summary>
        static JsonArray SpecialDeck(Call c)
        {
            var characterIds = Json.Objects(c.Player.Order["characters"]).Where(m => Json.Int(m["position"]) != 0).OrderBy(m => Json.Int(m["battingOrder"]))
                .Select(m => Json.Int(c.Player.Characters.Find(x => Json.Long(x["id"]) == Json.Long(m["id"]))["characterId"])).ToList();
            var supporterId = Json.Long(c.Body["supporterId"]);
            var npc = Json.Objects(c.Store.Seed["success"]["supporters"]).FirstOrDefault(s => Json.Long(s["id"]) == supporterId);
            var other = c.Store.Others(c.Player).FirstOrDefault(p => p.Id == (ulong)supporterId);
            if (npc != null)
                characterIds.Add(Json.Int(npc["characterId"]));
            else if (other != null)
                characterIds.Add(Json.Int((other.Characters.Find(x => Json.Long(x["id"]) == Json.Long(other.Order["captainId"])) ?? other.Characters[0])["characterId"]));
            var cards = Json.Objects(c.Store.Seed["success"]["specialDeckCards"]).ToList();
            return new JsonArray(characterIds.Select(id => cards.Find(card => Json.Int(card["id"]) == id)).Where(card => card != null)
                .Select(card => (JsonNode)card.DeepClone()).ToArray());
        }

        /// <summary>A training match of the run: the seed's match against a school fixed for this run.</summary>
        static JsonObject Match(Call c, JsonObject seed, int run)
        {
            var opponent = MatchRoutes.Opponent(c, MatchRoutes.FixedRandom(c, "success" + seed["successMatchId"] + ":" + run), Json.Int(seed["level"]));
            opponent.Remove("captainMasterId");
            opponent["sectionId"] = seed["sectionId"].DeepClone();
            opponent["successMatchId"] = seed["successMatchId"].DeepClone();
            return opponent;
        }

        /// <summary>Points come from the run's wins and the cards played; skills chosen are learned; club budget is paid out.</summary>
        static JsonNode Finish(Call c)
        {
            var story = Story(c);
            var id = story["storyId"].ToString();
            var progress = c.Player.SuccessProgress;
            if (progress == null || Json.Int(progress["storyId"]) != Json.Int(story["storyId"]))
                throw new ApiError(400, 400903, "this story is not under way");
            var records = Json.Objects(progress["matchRecords"]).ToList();
            var wins = records.Count(r => (bool)r["isWon"]);
            var commands = (c.Body["commandHistory"] as JsonArray)?.Count ?? 0;
            var random = c.Random("success");
            var basePoints = 20 + 15 * wins + Math.Min(commands, 50);
            var points = new JsonObject
            {
                ["pointPower"] = basePoints + random.Next(10), ["pointSpeed"] = basePoints + random.Next(10), ["pointTechnique"] = basePoints + random.Next(10),
                ["bondsEvidencePower"] = wins * 5 + random.Next(5), ["bondsEvidenceSpeed"] = wins * 5 + random.Next(5), ["bondsEvidenceTechnique"] = wins * 5 + random.Next(5),
            };
            var total = points.Sum(p => Json.Int(p.Value));
            var grade = Math.Clamp(total / 40, 1, 10);
            var budget = total * 10;
            foreach (var learner in Json.Objects(c.Body["userCharacterSkills"]))
            {
                var character = c.Player.Characters.Find(x => Json.Long(x["id"]) == Json.Long(learner["userCharacterId"]));
                if (character == null)
                    continue;
                foreach (var skill in (learner["skillIds"] as JsonArray ?? new JsonArray()).Select(n => Json.Int(n)))
                    if (!Json.Objects(character["skills"]).Any(k => Json.Int(k["skillId"]) == skill))
                        character["skills"].AsArray().Add(new JsonObject { ["skillId"] = skill, ["isInborn"] = false });
            }
            c.Player.Add("clubBudget", budget);
            c.Player.Bump("successFinish:" + id);
            if (records.Count > 0 && wins == records.Count)
                c.Player.Bump("successComplete:" + id);
            c.Player.Counts["successGrade:" + id] = Math.Max(grade, c.Player.Count("successGrade:" + id));
            c.Player.SuccessProgress = null;
            return new JsonObject { ["successPoints"] = points, ["successPointGrade"] = grade, ["convertedClubBudget"] = budget };
        }
    }
}
