// Stand-in for the game server: the players' state, in memory, and the rules that change it (new
// characters and their levels, grants, spending, act). The master parts that it needs come from seed.json.
using System.Text.Json.Nodes;

namespace GameServer
{
    class Token { public ulong PlayerId; public string Secret; public long ExpiresAt; }

    class Player
    {
        public ulong Id;
        public JsonObject User;
        public List<JsonObject> Characters = new List<JsonObject>();
        public List<JsonObject> Items = new List<JsonObject>();
        public List<JsonObject> Gifts = new List<JsonObject>();
        public JsonObject Order;
        public int TutorialProgress;
        public int TutorialGachaCharacterId;
        public int MypageCharacterId;
        public string LoginBonusDay;
        public string TransferEmail, TransferPassword;
        public JsonObject SuccessProgress;
        /// <summary>Counters by name: draws, purchases, story and match states, random sources.</summary>
        public Dictionary<string, int> Counts = new Dictionary<string, int>();
        /// <summary>The answers to the player's changes, by method, path and X-RequestVersion.</summary>
        public Dictionary<string, (int, JsonNode)> Answers = new Dictionary<string, (int, JsonNode)>();

        public int Count(string key) { return Counts.GetValueOrDefault(key); }
        public int Bump(string key, int by = 1) { var n = Count(key); Counts[key] = n + by; return n; }

        public JsonObject Character(ulong id)
        {
            return Characters.Find(c => (ulong)Json.Long(c["id"]) == id) ?? throw new ApiError(400, 400101, "no such character");
        }

        public long Get(string field) { return Json.Long(User[field]); }
        public void Add(string field, long by) { User[field] = Get(field) + by; }
        public JsonObject UserJson() { return new JsonObject { ["user"] = User.DeepClone() }; }
    }

    class Store
    {
        public JsonObject Seed;
        public Dictionary<ulong, Player> Players = new Dictionary<ulong, Player>();
        /// <summary>Device key → (player, secret); the identifier handed out is base64("key:secret").</summary>
        public Dictionary<string, (ulong PlayerId, string Secret)> Devices = new Dictionary<string, (ulong, string)>();
        public Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
        public Dictionary<string, (ulong PlayerId, string Email, string Password)> EmailCodes = new Dictionary<string, (ulong, string, string)>();
        public Dictionary<string, ulong> ReissueCodes = new Dictionary<string, ulong>();
        ulong nextPlayerId = 1, nextCharacterId = 1, nextGiftId = 1;

        public Store(JsonObject seed) { Seed = seed; }

        public JsonObject Constants { get { return Seed["constants"].AsObject(); } }

        public JsonObject Master(int characterId)
        {
            return Json.Objects(Seed["characters"]).FirstOrDefault(c => Json.Int(c["characterId"]) == characterId)
                ?? throw new ApiError(400, 400102, "unknown character " + characterId);
        }

        public int MaxLevel(JsonObject master)
        {
            return Json.Int(Constants["character"]["levelMax"][master["rarity"].ToString().ToLowerInvariant()], 1);
        }

        public int TotalExp(int level) { return Json.Int(Seed["levelExp"]) * (level - 1) * level / 2; }

        public int LevelFromExp(JsonObject master, int exp)
        {
            var level = 1;
            while (level < MaxLevel(master) && TotalExp(level + 1) <= exp)
                level++;
            return level;
        }

        public Player NewPlayer()
        {
            var p = new Player { Id = nextPlayerId++, User = Seed["user"].DeepClone().AsObject() };
            Players[p.Id] = p;
            p.User["id"] = p.Id;
            p.User["actUpdatedAt"] = Json.Now();
            var starter = Seed["starter"];
            foreach (var id in starter["characters"].AsArray())
                NewCharacter(p, (int)id);
            foreach (var item in Json.Objects(starter["items"]))
                Item(p, item["itemType"].ToString(), Json.Int(item["itemId"]))["amount"] = Json.Int(item["amount"]);
            foreach (var gift in Json.Objects(starter["gifts"]))
                AddGift(p, gift["giftableType"].ToString(), Json.Int(gift["giftableId"]), Json.Int(gift["quantity"]), gift["description"]?.ToString());
            var order = new JsonArray();
            // Nine starters batting 1-9 (the pitcher 9th) and a bench batting 10-12, as the client's order reads them.
            for (var i = 0; i < Math.Min(12, p.Characters.Count); i++)
            {
                var position = i < 9 ? i + 1 : 0;
                order.Add(new JsonObject
                {
                    ["id"] = p.Characters[i]["id"].DeepClone(),
                    ["battingOrder"] = position == 0 ? i + 1 : position == 1 ? 9 : position - 1,
                    ["position"] = position,
                    ["pitcherTurn"] = position == 1 ? 1 : 0,
                });
            }
            p.Order = new JsonObject { ["characters"] = order, ["captainId"] = p.Characters[0]["id"].DeepClone() };
            var tutorialGacha = Seed["tutorialGacha"].AsArray();
            p.TutorialGachaCharacterId = (int)tutorialGacha[new Random((int)p.Id).Next(tutorialGacha.Count)];
            p.MypageCharacterId = Json.Int(starter["mypageCharacterId"]);
            return p;
        }

        public JsonObject NewCharacter(Player p, int characterId, int level = 1)
        {
            var m = Master(characterId);
            var names = new[] { "willpower", "durability", "lucky", "intelligence", "throwing", "baseRunning", "baseStealing", "leadership", "resiliency", "stretch", "sharpness", "quick" };
            var potential = new JsonObject();
            for (var i = 0; i < names.Length; i++)
                potential[names[i]] = m["potential"][i].DeepClone();
            var c = new JsonObject
            {
                ["id"] = nextCharacterId++,
                ["level"] = 1,
                ["characterId"] = characterId,
                ["favorite"] = false,
                ["condition"] = Constants["condition"]["initial"].DeepClone(),
                ["exp"] = 0,
                ["isNew"] = !p.Characters.Any(o => Json.Int(o["characterId"]) == characterId),
                ["potential"] = potential,
                ["skills"] = new JsonArray(m["skills"].AsArray().Select(s => (JsonNode)new JsonObject { ["skillId"] = s.DeepClone(), ["isInborn"] = true }).ToArray()),
                ["breakingBalls"] = new JsonArray(m["breakingBalls"].AsArray().Select(b => (JsonNode)new JsonObject { ["breakingBallId"] = b.DeepClone(), ["level"] = 1, ["skilled"] = true }).ToArray()),
                ["awakedCount"] = 0,
                ["excesses"] = new JsonObject { ["meet"] = 0, ["power"] = 0, ["agility"] = 0, ["defence"] = 0, ["ballSpeed"] = 0, ["accuracy"] = 0, ["stamina"] = 0 },
            };
            SetLevel(c, level);
            p.Characters.Add(c);
            return c;
        }

        /// <summary>
        /// Sets the level (and the exp up to it) and the statuses, which grow in a line from level 1 to the max level,
        /// each limit break point adding its constant; a pitcher status for pitchers only.
        /// </summary>
        public void SetLevel(JsonObject c, int level)
        {
            var m = Master(Json.Int(c["characterId"]));
            var max = MaxLevel(m);
            level = Math.Clamp(level, 1, max);
            c["level"] = level;
            if (Json.Int(c["exp"]) < TotalExp(level))
                c["exp"] = TotalExp(level);
            var t = max > 1 ? (level - 1) / (double)(max - 1) : 0;
            string[] names = { "meet", "power", "agility", "defence", "ballSpeed", "accuracy", "stamina" };
            int Stat(int i)
            {
                return Json.Int(m["stat"][i]) + (int)((Json.Int(m["statMax"][i]) - Json.Int(m["stat"][i])) * t)
                    + Json.Int(c["excesses"]?[names[i]]) * Json.Int(Constants["character"]["excess"][names[i]]);
            }
            var fs = m["fielderSuit"].AsArray();
            var ps = m["pitcherSuit"].AsArray();
            c["fielderStatus"] = new JsonObject
            {
                ["meet"] = Stat(0), ["power"] = Stat(1), ["agility"] = Stat(2), ["defence"] = Stat(3),
                ["suitability"] = new JsonObject
                {
                    ["catcher"] = fs[0].DeepClone(), ["first"] = fs[1].DeepClone(), ["second"] = fs[2].DeepClone(), ["shortstop"] = fs[3].DeepClone(),
                    ["third"] = fs[4].DeepClone(), ["left"] = fs[5].DeepClone(), ["center"] = fs[6].DeepClone(), ["right"] = fs[7].DeepClone(),
                },
            };
            c["pitcherStatus"] = m["pitcher"]?.GetValue<bool>() != true ? null : new JsonObject
            {
                ["ballSpeed"] = Stat(4), ["accuracy"] = Stat(5), ["stamina"] = Stat(6),
                ["suitability"] = new JsonObject { ["starter"] = ps[0].DeepClone(), ["relief"] = ps[1].DeepClone(), ["stopper"] = ps[2].DeepClone() },
            };
        }

        /// <summary>Adds exp; the level follows it.</summary>
        public void AddExp(JsonObject c, int exp)
        {
            var m = Master(Json.Int(c["characterId"]));
            var total = Math.Min(Json.Int(c["exp"]) + exp, TotalExp(MaxLevel(m)));
            c["exp"] = total;
            SetLevel(c, LevelFromExp(m, total));
        }

        public JsonObject Item(Player p, string itemType, int itemId)
        {
            var item = p.Items.Find(i => i["itemType"].ToString() == itemType && Json.Int(i["itemId"]) == itemId);
            if (item == null)
            {
                item = new JsonObject { ["itemId"] = itemId, ["itemType"] = itemType, ["amount"] = 0 };
                p.Items.Add(item);
            }
            return item;
        }

        public JsonObject AddGift(Player p, string giftableType, int giftableId, int quantity, string description)
        {
            var gift = new JsonObject
            {
                ["id"] = nextGiftId++,
                ["giftableType"] = giftableType,
                ["giftableId"] = giftableId,
                ["quantity"] = quantity,
                ["description"] = description ?? "",
                ["receivedAt"] = null,
                ["createdAt"] = Json.Now().ToString(),
            };
            p.Gifts.Add(gift);
            return gift;
        }

        /// <summary>Gives a giftable ("Character", "Item::Type", "PointResource::Name") and notes what changed.</summary>
        public void Grant(Player p, string giftableType, int giftableId, int quantity, JsonArray characters, JsonArray items, int level = 1)
        {
            var parts = giftableType.Split("::");
            switch (parts[0])
            {
                case "Character":
                    for (var i = 0; i < quantity; i++)
                        characters?.Add(NewCharacter(p, giftableId, level).DeepClone());
                    break;
                case "Item":
                    var item = Item(p, parts.Length > 1 ? parts[1] : "Unknown", giftableId);
                    item["amount"] = Json.Int(item["amount"]) + quantity;
                    items?.Add(item.DeepClone());
                    break;
                case "PointResource":
                    switch (parts.Length > 1 ? parts[1] : "")
                    {
                        case "Star": p.Add("freeStar", quantity); break;
                        case "StarPiece": p.Add("starPiece", quantity); break;
                        case "ClubBudget": p.Add("clubBudget", quantity); break;
                        case "PocketMoney": p.Add("pocketMoney", quantity); break;
                        case "Yell": p.Add("yell", quantity); break;
                        case "SoulStoneSmall": AddSkillPoints(p, "small", quantity); break;
                        case "SoulStoneMedium": AddSkillPoints(p, "medium", quantity); break;
                        case "SoulStoneLarge": AddSkillPoints(p, "large", quantity); break;
                    }
                    break;
            }
        }

        public void AddSkillPoints(Player p, string size, int quantity)
        {
            var points = p.User["skillPoints"].AsObject();
            var now = Json.Int(points[size]) + quantity;
            if (now < 0)
                throw new ApiError(400, 400202, "not enough skill points");
            points[size] = now;
        }

        /// <summary>Spends a point resource ("Star" uses free stars first; "PurchasedStar" only paid ones).</summary>
        public void Spend(Player p, string resource, long amount)
        {
            resource = resource.Replace("PointResource::", "");
            if (resource == "Star" || resource == "PurchasedStar")
            {
                var free = resource == "Star" ? Math.Min(p.Get("freeStar"), amount) : 0;
                if (free + p.Get("purchasedStar") < amount)
                    throw new ApiError(400, 400201, "not enough stars");
                p.Add("freeStar", -free);
                p.Add("purchasedStar", -(amount - free));
                return;
            }
            var field = char.ToLowerInvariant(resource[0]) + resource.Substring(1);
            if (p.Get(field) < amount)
                throw new ApiError(400, 400203, "not enough " + resource);
            p.Add(field, -amount);
        }

        public void SpendItem(Player p, string itemType, int itemId, int amount, JsonArray items)
        {
            var item = Item(p, itemType, itemId);
            if (Json.Int(item["amount"]) < amount)
                throw new ApiError(400, 400204, "not enough items");
            item["amount"] = Json.Int(item["amount"]) - amount;
            items?.Add(item.DeepClone());
        }

        /// <summary>Brings act up to date (one point per actRecoverTime seconds up to actMax), then spends some.</summary>
        public void SpendAct(Player p, int amount)
        {
            var recover = Math.Max(1, Json.Int(Constants["client"]["actRecoverTime"], 300));
            var now = Json.Now();
            var act = p.Get("act");
            var max = p.Get("actMax");
            var since = p.Get("actUpdatedAt");
            if (act < max)
            {
                var gained = (now - since) / recover;
                act = Math.Min(max, act + gained);
                since = act >= max ? now : since + gained * recover;
            }
            else
                since = now;
            if (act < amount)
                throw new ApiError(400, 400205, "not enough act");
            p.User["act"] = act - amount;
            p.User["actUpdatedAt"] = act >= max ? now : since;
        }

        public IEnumerable<Player> Others(Player p) { return Players.Values.Where(o => o.Id != p.Id); }
    }
}
