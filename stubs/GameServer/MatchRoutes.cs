// Stand-in for the game server: opponents (cinderella, event and ranking matches), the play-by-play of a
// match, worked out at-bat by at-bat from both teams' statuses with a seeded random, its rewards, a promotion
// battle's rank up, and the rankings, which order every player and the seed's rival schools by team strength and yell.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class MatchRoutes
    {
        public static void Map(WebApplication app)
        {
            Api.Map(app, "GET", "/cinderella_matches", c => new JsonObject
            {
                ["cinderellaMatches"] = new JsonArray(Enumerable.Range(0, 4).Select(slot => (JsonNode)Cinderella(c, slot)).ToArray()),
            });
            Api.Map(app, "GET", "/cinderella_matches/{slot}", c => new JsonObject
            {
                ["order"] = Cinderella(c, Slot(c))["order"].DeepClone(), ["MatchType"] = "CinderellaMatch",
            });
            Api.Map(app, "POST", "/cinderella_matches/{slot}/playball", c =>
            {
                var slot = Slot(c);
                var opponent = Cinderella(c, slot);
                // As the match top reads the rank config: once the yell needed is reached, the last slot is the
                // promotion battle, and winning it moves the rank up, the yell starting again from nothing and act restored.
                var config = Json.Objects(c.Store.Seed["cinderella"]["youthRanks"]).FirstOrDefault(r => Json.Int(r["youthRank"]) == c.Player.Get("youthRank"));
                var promotion = slot == 3 && config != null && Json.Int(config["promotionBattleId"]) != 0
                    && c.Player.Get("yell") >= Json.Int(config["promotionBattleRequireTotalYell"]);
                c.Store.SpendAct(c.Player, Json.Int(c.Store.Seed["cinderella"]["requireAct"]));
                var result = Play(c, opponent["order"].AsObject(), !(bool)opponent["batFirst"], out var won);
                c.Player.Counts["winStreak"] = won ? c.Player.Count("winStreak") + 1 : 0;
                if (won && promotion)
                {
                    c.Player.Add("youthRank", 1);
                    c.Player.User["yell"] = 0;
                    c.Player.User["act"] = Math.Max(c.Player.Get("act"), c.Player.Get("actMax"));
                    c.Player.User["actUpdatedAt"] = Json.Now();
                    result["user"] = c.Player.User.DeepClone();
                }
                c.Player.Bump("cinderellaRound");
                return result;
            });

            Api.Map(app, "GET", "/events", c => new JsonObject
            {
                ["events"] = new JsonArray(Json.Objects(c.Store.Seed["events"]).Select(e => (JsonNode)new JsonObject
                {
                    ["id"] = e["id"].DeepClone(),
                    ["endAt"] = Json.Now() + 7 * 86400,
                    ["totalPoint"] = c.Player.Count("eventPoint:" + e["id"]),
                    ["storyButtonStatus"] = e["storyButtonStatus"].DeepClone(),
                    ["episodeId"] = Json.Copy(e["episodeId"]),
                    ["announcementId"] = Json.Copy(e["announcementId"]),
                    ["backgroundImageId"] = e["backgroundImageId"].DeepClone(),
                    ["bannerImageId"] = e["bannerImageId"].DeepClone(),
                    ["matches"] = new JsonArray(Json.Objects(e["matches"]).Select(m => (JsonNode)new JsonObject
                    {
                        ["id"] = m["id"].DeepClone(),
                        ["title"] = m["title"].DeepClone(),
                        ["requireAct"] = m["requireAct"].DeepClone(),
                        ["willConsumeAct"] = true,
                        ["isPlayed"] = c.Player.Count("eventPlayed:" + m["id"]) > 0,
                        ["isWon"] = c.Player.Count("eventWon:" + m["id"]) > 0,
                        ["eventMatchWinConditionId"] = m["eventMatchWinConditionId"].DeepClone(),
                        ["currentWinStreak"] = c.Player.Count("winStreak"),
                        ["firstWinReward"] = Json.Copy(m["firstWinReward"]),
                    }).ToArray()),
                }).ToArray()),
            });
            Api.Map(app, "GET", "/events/announcements/{id}", c => new JsonObject
            {
                ["content"] = (Json.Objects(c.Store.Seed["events"]).FirstOrDefault(e => Json.Int(e["announcementId"]) == c.RouteInt("id"))
                    ?? throw new ApiError(404, 404801, "no such announcement"))["announcement"].DeepClone(),
            });
            Api.Map(app, "GET", "/events/{event}/matches/{match}", c => EventOpponent(c, out _));
            Api.Map(app, "GET", "/events/{event}/matches/{match}/enemy_order", c => new JsonObject
            {
                ["order"] = EventOpponent(c, out _)["order"].DeepClone(), ["MatchType"] = "EventMatch",
            });
            Api.Map(app, "POST", "/events/{event}/matches/{match}/playball", c =>
            {
                var opponent = EventOpponent(c, out var match);
                c.Store.SpendAct(c.Player, Json.Int(match["requireAct"]));
                var id = match["id"].ToString();
                var result = Play(c, opponent["order"].AsObject(), !(bool)opponent["batFirst"], out var won);
                c.Player.Bump("eventPlayed:" + id);
                c.Player.Counts["winStreak"] = won ? c.Player.Count("winStreak") + 1 : 0;
                // The client reads an event match's gained yell as the event points that it adds.
                var points = Json.Int(match["points"]) * (won ? 2 : 1);
                c.Player.Bump("eventPoint:" + c.Route("event"), points);
                result["match"]["result"]["gainYell"] = points;
                result["match"]["result"]["gainYellDetails"][0]["count"] = points;
                if (won && c.Player.Bump("eventWon:" + id) == 0 && match["firstWinReward"] is JsonObject reward)
                {
                    Reward(c, reward);
                    result["match"]["result"]["firstWinRewards"].AsArray().Add(reward.DeepClone());
                    result["user"] = c.Player.User.DeepClone();
                }
                return result;
            });

            Api.Map(app, "GET", "/ranking_events", c => new JsonObject
            {
                ["rankingEvents"] = new JsonArray(Json.Objects(c.Store.Seed["rankings"]).Select(r => (JsonNode)new JsonObject
                {
                    ["id"] = r["id"].DeepClone(), ["content"] = r["content"].DeepClone(), ["isAggregated"] = false,
                    ["noticeStartAt"] = Json.Now() - 2 * 86400, ["gameStartAt"] = Json.Now() - 86400,
                    ["gameEndAt"] = Json.Now() + 6 * 86400, ["resultEndAt"] = Json.Now() + 7 * 86400,
                }).ToArray()),
            });
            Api.Map(app, "GET", "/rankings/{id}/matches", c =>
            {
                var ranking = Ranking(c);
                return new JsonObject
                {
                    ["rankingMatches"] = new JsonArray(Enumerable.Range(0, 3).Select(slot =>
                    {
                        var opponent = Opponent(c, FixedRandom(c, "ranking" + ranking["id"] + ":" + slot), Json.Int(ranking["level"]) + slot * 5);
                        opponent["slot"] = slot;
                        return (JsonNode)opponent;
                    }).ToArray()),
                };
            });
            Api.Map(app, "GET", "/rankings/{id}/records", c =>
            {
                var board = Board(c, Ranking(c));
                var mine = board.FindIndex(r => Json.Long(r["userId"]) == (long)c.Player.Id);
                return new JsonObject
                {
                    ["userInfo"] = new JsonObject { ["ranked"] = mine + 1, ["rankingScore"] = board[mine]["rankingScore"].DeepClone() },
                    ["topRanking"] = Json.Array(board.Take(10)),
                    ["userAroundRanking"] = Json.Array(board.Skip(Math.Max(0, mine - 2)).Take(5)),
                };
            });
            Api.Map(app, "GET", "/rankings/{id}/user", c =>
            {
                var ranking = Ranking(c);
                var board = Board(c, ranking);
                var mine = board.FindIndex(r => Json.Long(r["userId"]) == (long)c.Player.Id);
                return new JsonObject
                {
                    ["rankingId"] = ranking["id"].DeepClone(), ["ranked"] = mine + 1, ["totalScore"] = board[mine]["rankingScore"].DeepClone(),
                    ["highScoreRecords"] = new JsonArray(), ["isAggregated"] = false,
                    ["remainFreeTickets"] = 1, ["remainTickets"] = 0, ["remainChallengeAmount"] = 0,
                };
            });
            // The reward for the player's place goes to the gift box, once per ranking.
            Api.Map(app, "POST", "/rankings/{id}/reward", c =>
            {
                var ranking = Ranking(c);
                if (c.Player.Bump("rankingReward:" + ranking["id"]) > 0)
                    throw new ApiError(400, 400801, "the reward was already received");
                var place = Board(c, ranking).FindIndex(r => Json.Long(r["userId"]) == (long)c.Player.Id) + 1;
                var reward = Json.Objects(ranking["rewards"]).FirstOrDefault(r => place <= Json.Int(r["upTo"]));
                if (reward != null)
                    c.Store.AddGift(c.Player, reward["giftableType"].ToString(), Json.Int(reward["giftableId"]), Json.Int(reward["quantity"]), "ranking reward");
                return null;
            });
        }

        static int Slot(Call c)
        {
            var slot = c.RouteInt("slot");
            return slot >= 0 && slot < 4 ? slot : throw new ApiError(404, 404802, "no such slot");
        }

        /// <summary>A random source fixed by the player and a name, so that the same opponent is read until it is played.</summary>
        public static Random FixedRandom(Call c, string kind)
        {
            var seed = (int)(c.Player.Id % 1000003);
            foreach (var ch in kind)
                seed = seed * 31 + ch;
            return new Random(seed & 0x7fffffff);
        }

        /// <summary>The four opponents of a round, weak to strong by the player's youth rank; a round ends with a match.</summary>
        static JsonObject Cinderella(Call c, int slot)
        {
            var random = FixedRandom(c, "cinderella" + c.Player.Count("cinderellaRound") + ":" + slot);
            var strength = new[] { 0.8, 1.2, 1.5, 1.0 }[slot];
            var level = (int)(Math.Clamp(5 + (c.Player.Get("youthRank") - Json.Int(c.Store.Seed["user"]["youthRank"])) * 2, 1, 60) * strength);
            var opponent = Opponent(c, random, level);
            opponent["slot"] = slot;
            opponent["currentWinStreak"] = c.Player.Count("winStreak");
            opponent["willConsumeAct"] = true;
            return opponent;
        }

        static JsonObject EventOpponent(Call c, out JsonObject match)
        {
            var e = Json.Objects(c.Store.Seed["events"]).FirstOrDefault(x => Json.Int(x["id"]) == c.RouteInt("event")) ?? throw new ApiError(404, 404803, "no such event");
            match = Json.Objects(e["matches"]).FirstOrDefault(x => Json.Int(x["id"]) == c.RouteInt("match")) ?? throw new ApiError(404, 404804, "no such match");
            return Opponent(c, FixedRandom(c, "event" + match["id"] + ":" + c.Player.Count("eventPlayed:" + match["id"])), Json.Int(match["level"]));
        }

        static JsonObject Ranking(Call c)
        {
            return Json.Objects(c.Store.Seed["rankings"]).FirstOrDefault(r => Json.Int(r["id"]) == c.RouteInt("id")) ?? throw new ApiError(404, 404805, "no such ranking");
        }

        /// <summary>A rival school: nine starters and three on the bench around the given level.</summary>
        public static JsonObject Opponent(Call c, Random random, int level)
        {
            var s = c.Store;
            var pool = s.Seed["enemyCharacters"].AsArray().Select(n => (int)n).ToList();
            var members = new JsonArray();
            var grade = 0;
            for (var i = 0; i < 12; i++)
            {
                var position = i < 9 ? i + 1 : 0;
                var memberLevel = Math.Max(1, level + random.Next(-2, 3));
                grade += memberLevel * 10;
                members.Add(new JsonObject
                {
                    ["id"] = i + 1,
                    ["battingOrder"] = position == 0 ? 0 : position == 1 ? 9 : position - 1,
                    ["position"] = position,
                    ["pitcherTurn"] = position == 1 ? 1 : i == 9 ? 2 : 0,
                    ["characterId"] = pool[random.Next(pool.Count)],
                    ["level"] = memberLevel,
                    ["condition"] = s.Constants["condition"]["initial"].DeepClone(),
                    ["awakedCount"] = 0,
                });
            }
            var schools = s.Seed["schools"].AsArray();
            var stadiums = s.Constants["match"]["stadiums"].AsObject().Select(p => Json.Int(p.Value)).ToList();
            var weathers = s.Constants["match"]["weathers"].AsObject().Select(p => Json.Int(p.Value)).ToList();
            return new JsonObject
            {
                ["schoolName"] = schools[random.Next(schools.Count)].DeepClone(),
                ["schoolSuffix"] = random.Next(s.Constants["schoolSuffixes"].AsArray().Count),
                ["captainMasterId"] = members[0]["characterId"].DeepClone(),
                ["batFirst"] = random.Next(2) == 0,
                ["stadiumId"] = stadiums[random.Next(stadiums.Count)],
                ["weather"] = weathers[random.Next(weathers.Count)],
                ["order"] = new JsonObject { ["characters"] = members, ["captainId"] = 1, ["teamGradeScore"] = grade },
            };
        }

        class Member
        {
            public ulong Id;
            public bool Pitcher;
            public int Meet, Power, Speed, Accuracy, CharacterId;
            public List<int> Skills = new List<int>(), Balls = new List<int>();
        }

        static Member FromCharacter(JsonObject character)
        {
            return new Member
            {
                Id = (ulong)Json.Long(character["id"]),
                CharacterId = Json.Int(character["characterId"]),
                Meet = Json.Int(character["fielderStatus"]?["meet"]),
                Power = Json.Int(character["fielderStatus"]?["power"]),
                Speed = Json.Int(character["pitcherStatus"]?["ballSpeed"]),
                Accuracy = Json.Int(character["pitcherStatus"]?["accuracy"]),
                Skills = Json.Objects(character["skills"]).Select(k => Json.Int(k["skillId"])).ToList(),
                Balls = Json.Objects(character["breakingBalls"]).Select(b => Json.Int(b["breakingBallId"])).ToList(),
            };
        }

        /// <summary>The starters of an order, by batting order, the pitcher (position 1) marked.</summary>
        static List<Member> Lineup(IEnumerable<JsonObject> order, Func<JsonObject, Member> member)
        {
            return order.Where(m => Json.Int(m["position"]) > 0).OrderBy(m => Json.Int(m["battingOrder"])).Select(m =>
            {
                var x = member(m);
                x.Pitcher = Json.Int(m["position"]) == 1;
                return x;
            }).ToList();
        }

        /// <summary>
        /// Plays the player's order against an opponent's order and applies the outcome: act is already
        /// spent by the caller; yell, club budget, the team's exp and drops come here. Returns the
        /// client's Match shape.
        /// </summary>
        public static JsonObject Play(Call c, JsonObject enemyOrder, bool playerBatsFirst, out bool won)
        {
            var s = c.Store;
            var mine = Lineup(Json.Objects(c.Player.Order["characters"]), m => FromCharacter(c.Player.Character((ulong)Json.Long(m["id"]))));
            var theirs = Lineup(Json.Objects(enemyOrder["characters"]), m =>
            {
                var character = new JsonObject { ["id"] = m["id"].DeepClone(), ["characterId"] = m["characterId"].DeepClone(), ["exp"] = 0 };
                s.SetLevel(character, Json.Int(m["level"], 1));
                var master = s.Master(Json.Int(m["characterId"]));
                character["skills"] = new JsonArray(master["skills"].AsArray().Select(k => (JsonNode)new JsonObject { ["skillId"] = k.DeepClone() }).ToArray());
                character["breakingBalls"] = new JsonArray(master["breakingBalls"].AsArray().Select(b => (JsonNode)new JsonObject { ["breakingBallId"] = b.DeepClone() }).ToArray());
                return FromCharacter(character);
            });
            if (mine.Count == 0 || theirs.Count == 0)
                throw new ApiError(400, 400802, "a team has no starters");
            var top = playerBatsFirst ? mine : theirs;
            var bottom = playerBatsFirst ? theirs : mine;
            var random = c.Random("match");
            var live = s.Constants["match"]["liveResult"];
            var innings = new JsonArray();
            var topScores = new JsonArray();
            var bottomScores = new JsonArray();
            int topScore = 0, bottomScore = 0, topNext = 0, bottomNext = 0;
            var count = Json.Int(s.Seed["cinderella"]["innings"], 9);
            for (var i = 0; i < count; i++)
            {
                var inning = new JsonObject();
                inning["top"] = Half(random, live, top, bottom, ref topNext, ref topScore, bottomScore, out var topRuns);
                topScores.Add(topRuns);
                if (i == count - 1 && bottomScore > topScore)
                    inning["bottom"] = new JsonArray();
                else
                {
                    inning["bottom"] = Half(random, live, bottom, top, ref bottomNext, ref bottomScore, topScore, out var bottomRuns);
                    bottomScores.Add(bottomRuns);
                }
                innings.Add(inning);
            }
            var mineScore = playerBatsFirst ? topScore : bottomScore;
            var theirScore = playerBatsFirst ? bottomScore : topScore;
            won = mineScore > theirScore;

            var yell = (won ? 10 : 3) + mineScore;
            var exp = won ? 100 : 40;
            var budget = (won ? 300 : 100) + 10 * mineScore;
            c.Player.Add("yell", yell);
            c.Player.Add("clubBudget", budget);
            foreach (var member in Json.Objects(c.Player.Order["characters"]))
                s.AddExp(c.Player.Character((ulong)Json.Long(member["id"])), exp);
            var drops = new JsonArray();
            if (won)
            {
                var table = Json.Objects(s.Seed["matchDrops"]).ToList();
                var drop = table[random.Next(table.Count)];
                Reward(c, drop);
                drops.Add(drop.DeepClone());
            }
            return new JsonObject
            {
                ["user"] = c.Player.User.DeepClone(),
                ["match"] = new JsonObject
                {
                    ["inningScores"] = new JsonObject { ["top"] = topScores, ["bottom"] = bottomScores },
                    ["isClearWinCondition"] = won,
                    ["innings"] = innings,
                    ["result"] = new JsonObject
                    {
                        ["gainYell"] = yell,
                        ["gainYellDetails"] = new JsonArray(new JsonObject { ["id"] = won ? 1 : 2, ["count"] = yell }),
                        ["enemyGradeBonus"] = Json.Int(enemyOrder["teamGradeScore"]) / 100,
                        ["gainCharacterExp"] = exp,
                        ["gainClubBudget"] = budget,
                        ["dropRewards"] = drops,
                        ["yellRewards"] = new JsonArray(),
                        ["firstWinRewards"] = new JsonArray(),
                        ["releaseEpisodeIds"] = new JsonArray(),
                    },
                },
            };
        }

        /// <summary>One half-inning: at-bats until three outs (or ten runs).</summary>
        static JsonArray Half(Random random, JsonNode live, List<Member> offence, List<Member> defence, ref int next, ref int score, int defenceScore, out int runs)
        {
            var atBats = new JsonArray();
            var pitcher = defence.First(m => m.Pitcher);
            var bases = new ulong[3];
            int outs = 0, start = score;
            while (outs < 3 && score - start < 10)
            {
                var hitter = offence[next++ % offence.Count];
                var hitChance = Math.Clamp(0.24 + (hitter.Meet - pitcher.Accuracy) / 400.0, 0.1, 0.45);
                int result;
                if (random.NextDouble() < hitChance)
                {
                    var roll = random.NextDouble();
                    var bases_ = roll < 0.04 + hitter.Power / 1000.0 ? 4 : roll < 0.07 + hitter.Power / 1000.0 ? 3 : roll < 0.25 + hitter.Power / 1000.0 ? 2 : 1;
                    result = Json.Int(live[bases_ == 4 ? "homerun" : bases_ == 3 ? "threeBaseHit" : bases_ == 2 ? "twoBaseHit" : "hit"]);
                    // Runners and the hitter move on by as many bases as the hit.
                    for (var b = 0; b < 3; b++)
                        if (bases[b] != 0 && b + bases_ >= 3) score++;
                    var moved = new ulong[3];
                    for (var b = 0; b < 3; b++)
                        if (bases[b] != 0 && b + bases_ < 3) moved[b + bases_] = bases[b];
                    if (bases_ == 4) score++;
                    else moved[bases_ - 1] = hitter.Id;
                    bases = moved;
                }
                else if (bases[2] != 0 && outs < 2 && random.NextDouble() < 0.3)
                {
                    result = Json.Int(live["tagUp"]);
                    outs++;
                    score++;
                    bases[2] = 0;
                }
                else
                {
                    result = Json.Int(random.NextDouble() < Math.Clamp(0.2 + (pitcher.Speed - 130) / 200.0, 0.05, 0.5) ? live["strikeout"] : live["defencedOut"]);
                    outs++;
                }
                atBats.Add(new JsonObject
                {
                    ["pitcherId"] = pitcher.Id,
                    ["hitterId"] = hitter.Id,
                    ["pitcherSkillIds"] = new JsonArray(pitcher.Skills.Where(_ => random.NextDouble() < 0.1).Select(k => (JsonNode)k).ToArray()),
                    ["ballSpeed"] = Math.Round(pitcher.Speed - random.NextDouble() * 5, 1),
                    ["breakingBallId"] = pitcher.Balls.Count > 0 && random.Next(2) == 0 ? pitcher.Balls[random.Next(pitcher.Balls.Count)] : 0,
                    ["hitterSkillIds"] = new JsonArray(hitter.Skills.Where(_ => random.NextDouble() < 0.1).Select(k => (JsonNode)k).ToArray()),
                    ["result"] = result,
                    ["afterGameSituation"] = new JsonObject
                    {
                        ["outCount"] = outs, ["offenceScore"] = score, ["defenseScore"] = defenceScore,
                        ["baseSituation"] = new JsonArray(bases.Select(b => (JsonNode)b).ToArray()),
                    },
                });
            }
            runs = score - start;
            return atBats;
        }

        /// <summary>A reward: point resources at once, the rest to the gift box.</summary>
        public static void Reward(Call c, JsonObject reward)
        {
            var type = reward["giftableType"].ToString();
            if (type.StartsWith("PointResource"))
                c.Store.Grant(c.Player, type, Json.Int(reward["giftableId"]), Json.Int(reward["quantity"]), null, null);
            else
                c.Store.AddGift(c.Player, type, Json.Int(reward["giftableId"]), Json.Int(reward["quantity"]), "match reward");
        }

        /// <summary>Every player and the ranking's rival schools, strongest first: team grade plus yell.</summary>
        static List<JsonObject> Board(Call c, JsonObject ranking)
        {
            var s = c.Store;
            var rows = new List<JsonObject>();
            foreach (var p in s.Players.Values)
            {
                var members = Json.Objects(p.Order["characters"]).Select(m =>
                {
                    var character = p.Character((ulong)Json.Long(m["id"]));
                    return new JsonObject
                    {
                        ["id"] = character["id"].DeepClone(), ["battingOrder"] = m["battingOrder"].DeepClone(), ["position"] = m["position"].DeepClone(),
                        ["pitcherTurn"] = m["pitcherTurn"].DeepClone(), ["characterId"] = character["characterId"].DeepClone(), ["level"] = character["level"].DeepClone(),
                        ["condition"] = character["condition"].DeepClone(), ["awakedCount"] = character["awakedCount"].DeepClone(),
                    };
                }).ToList();
                var grade = members.Sum(m => Json.Int(m["level"]) * 10);
                var captain = p.Characters.Find(x => Json.Long(x["id"]) == Json.Long(p.Order["captainId"]));
                rows.Add(new JsonObject
                {
                    ["userId"] = p.Id, ["rankingScore"] = grade + p.Get("yell"), ["teamGradeScore"] = grade,
                    ["schoolName"] = p.User["schoolName"].DeepClone(), ["schoolSuffix"] = p.User["schoolSuffix"].DeepClone(),
                    ["captainMasterId"] = Json.Int(captain?["characterId"]), ["members"] = new JsonArray(members.ToArray()),
                });
            }
            for (var i = 0; i < Json.Int(ranking["rivals"]); i++)
            {
                var rival = Opponent(c, new Random(Json.Int(ranking["id"]) * 1000 + i), Json.Int(ranking["level"]) + i * 3);
                var grade = Json.Int(rival["order"]["teamGradeScore"]);
                rows.Add(new JsonObject
                {
                    ["userId"] = 0, ["rankingScore"] = grade + i * 37, ["teamGradeScore"] = grade,
                    ["schoolName"] = rival["schoolName"].DeepClone(), ["schoolSuffix"] = rival["schoolSuffix"].DeepClone(),
                    ["captainMasterId"] = rival["captainMasterId"].DeepClone(), ["members"] = rival["order"]["characters"].DeepClone(),
                });
            }
            return rows.OrderByDescending(r => Json.Long(r["rankingScore"])).ToList();
        }
    }
}
