// Stand-in for the game server: title, constants, notices, the home page, the user, the tutorial, gifts,
// items and the login bonus.
using System.Text.Json.Nodes;

namespace GameServer
{
    static class HomeRoutes
    {
        public static void Map(WebApplication app)
        {
            Api.Map(app, "GET", "/title", c => new JsonObject { ["titleBanners"] = Json.Copy(c.Store.Seed["titleBanners"]) }, false);
            Api.Map(app, "GET", "/constants", c => c.Store.Constants.DeepClone(), false);
            Api.Map(app, "GET", "/announcements", c => new JsonObject { ["announcements"] = Json.Copy(c.Store.Seed["announcements"]) }, false);
            // Apologies are shown once to each player.
            Api.Map(app, "POST", "/apologies", c => new JsonObject
            {
                ["apologies"] = c.Player.Bump("apologies") == 0 ? Json.Copy(c.Store.Seed["apologies"]) : new JsonArray(),
            });
            Api.Map(app, "GET", "/mypage", c =>
            {
                var p = c.Player;
                return new JsonObject
                {
                    ["mypage"] = new JsonObject
                    {
                        ["playerMypageCharacterId"] = p.MypageCharacterId,
                        ["announcements"] = new JsonArray(Json.Objects(c.Store.Seed["announcements"]).Select(a => (JsonNode)a["id"].DeepClone()).ToArray()),
                        ["icon"] = new JsonObject
                        {
                            ["displayShopSaleIcon"] = false,
                            ["displayGachaNewIcon"] = p.Count("gachaDraws") == 0,
                            ["unreceivedGiftCount"] = p.Gifts.Count(g => g["receivedAt"] == null),
                            ["unreadMainStories"] = StoryRoutes.UnreadCount(c, "main"),
                            ["unreadEventStories"] = StoryRoutes.UnreadCount(c, "event"),
                            ["unreadCharacterStories"] = StoryRoutes.UnreadCharacterStories(c),
                        },
                    },
                };
            });
            Api.Map(app, "PUT", "/mypage", c =>
            {
                // The client sends an owned character's id and reads back the character's master id.
                var sent = c.Body["mypage"]?["playerMypageCharacterId"];
                if (sent != null)
                    c.Player.MypageCharacterId = Json.Int(c.Player.Character((ulong)Json.Long(sent))["characterId"]);
                return null;
            });
            Api.Map(app, "GET", "/mypage_banners", c => new JsonObject { ["mypageBanners"] = Json.Copy(c.Store.Seed["mypageBanners"]) });

            Api.Map(app, "GET", "/user", c => c.Player.UserJson());
            Api.Map(app, "PATCH", "/user", c =>
            {
                var user = c.Body["user"] as JsonObject ?? throw new ApiError(400, 400401, "user required");
                var name = user["userName"]?.ToString();
                var school = user["schoolName"]?.ToString();
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(school))
                    throw new ApiError(400, 400402, "name required");
                c.Player.User["fullName"] = name;
                c.Player.User["schoolName"] = school;
                c.Player.User["schoolSuffix"] = Json.Int(user["schoolSuffix"]);
                c.Player.User["localId"] = Json.Int(user["localId"], Json.Int(c.Player.User["localId"]));
                return c.Player.UserJson();
            });
            Api.Map(app, "PUT", "/user/star_piece", c =>
            {
                var rate = Math.Max(1, Json.Int(c.Store.Constants["user"]["starPieceExchaneRate"], 1));
                var stars = c.Player.Get("starPiece") / rate;
                if (stars == 0)
                    throw new ApiError(400, 400403, "not enough star pieces");
                c.Player.Add("starPiece", -stars * rate);
                c.Player.Add("freeStar", stars);
                return c.Player.UserJson();
            });
            Api.Map(app, "PUT", "/user/character_capacity", c =>
            {
                var capacity = c.Store.Constants["user"]["characterCapacity"];
                if (c.Player.Get("characterCapacity") >= Json.Int(capacity["max"]))
                    throw new ApiError(400, 400404, "capacity at max");
                c.Store.Spend(c.Player, "Star", Json.Int(capacity["starRequired"]));
                c.Player.User["characterCapacity"] = Math.Min(Json.Int(capacity["max"]), c.Player.Get("characterCapacity") + Json.Int(capacity["increasedByUpgraded"]));
                return c.Player.UserJson();
            });
            Api.Map(app, "PUT", "/user/recover_act", c =>
            {
                JsonObject item = null;
                if (c.Str("resource_type") == "RecoverItem")
                {
                    var items = new JsonArray();
                    c.Store.SpendItem(c.Player, "RecoverItem", c.Int("resource_id"), 1, items);
                    item = items[0].DeepClone().AsObject();
                }
                else
                    c.Store.Spend(c.Player, "Star", Json.Int(c.Store.Constants["user"]["starForRecoverAct"]));
                c.Player.User["act"] = c.Player.Get("act") + c.Player.Get("actMax");
                c.Player.User["actUpdatedAt"] = Json.Now();
                return new JsonObject { ["user"] = c.Player.User.DeepClone(), ["item"] = item };
            });

            Api.Map(app, "GET", "/tutorial", c => new JsonObject
            {
                ["tutorial"] = new JsonObject
                {
                    ["progress"] = c.Player.TutorialProgress,
                    ["finished"] = c.Player.TutorialProgress >= Json.Int(c.Store.Seed["tutorialEnd"]),
                    ["tutorialGachaCharacterId"] = c.Player.TutorialGachaCharacterId,
                },
            });
            Api.Map(app, "PATCH", "/tutorial", c =>
            {
                var progress = c.Int("progress");
                var gacha = Json.Int(c.Store.Seed["tutorialGachaProgress"]);
                // The tutorial's draw, decided at sign-up, joins the team once the player passes it.
                if (c.Player.TutorialProgress <= gacha && progress > gacha)
                    c.Store.NewCharacter(c.Player, c.Player.TutorialGachaCharacterId);
                c.Player.TutorialProgress = Math.Max(c.Player.TutorialProgress, progress);
                return null;
            });

            Api.Map(app, "GET", "/gifts", c => new JsonObject
            {
                ["gifts"] = Json.Array(c.Ctx.Request.Query["only"] == "received"
                    ? c.Player.Gifts.Where(g => g["receivedAt"] != null)
                    : c.Player.Gifts.Where(g => g["receivedAt"] == null)),
            });
            Api.Map(app, "PUT", "/gifts/receive", c =>
            {
                var characters = new JsonArray();
                var items = new JsonArray();
                var received = new JsonArray();
                var refused = new JsonArray();
                var capacity = c.Player.Get("characterCapacity");
                foreach (var id in c.Ids("gift_ids").Distinct())
                {
                    var gift = c.Player.Gifts.Find(g => (ulong)Json.Long(g["id"]) == id && g["receivedAt"] == null);
                    if (gift == null)
                        continue;
                    var type = gift["giftableType"].ToString();
                    var quantity = Json.Int(gift["quantity"]);
                    // Characters stay in the box when the team has no room for them.
                    if (type == "Character" && c.Player.Characters.Count + quantity > capacity)
                    {
                        refused.Add(GiftResponse(gift));
                        continue;
                    }
                    c.Store.Grant(c.Player, type, Json.Int(gift["giftableId"]), quantity, characters, items);
                    gift["receivedAt"] = Json.Now().ToString();
                    received.Add(GiftResponse(gift));
                }
                return new JsonObject
                {
                    ["receivedGifts"] = received,
                    ["unreceivedGifts"] = refused,
                    ["user"] = c.Player.User.DeepClone(),
                    ["characters"] = characters,
                    ["items"] = items,
                };
            });
            Api.Map(app, "GET", "/items", c => new JsonObject { ["items"] = Json.Array(c.Player.Items.Where(i => Json.Int(i["amount"]) > 0)) });

            Api.Map(app, "PATCH", "/login_bonuses", LoginBonus);
        }

        static JsonObject GiftResponse(JsonObject gift)
        {
            var response = gift.DeepClone().AsObject();
            response["category"] = gift["giftableType"].ToString().Split("::")[0];
            return response;
        }

        /// <summary>
        /// The first call of a day counts a login day and puts that day's panel into the gift box; later
        /// calls that day answer no bonus.
        /// </summary>
        static JsonNode LoginBonus(Call c)
        {
            var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (c.Player.LoginBonusDay == today)
                return new JsonObject();
            c.Player.LoginBonusDay = today;
            var bonus = c.Store.Seed["loginBonus"];
            var panels = bonus["panels"].AsArray();
            var days = (int)c.Player.Get("loginDaysCount");
            c.Player.User["loginDaysCount"] = days + 1;
            c.Player.User["loginBonusReceivedAt"] = (int)Json.Now();
            JsonObject Panel(int day)
            {
                var number = day % panels.Count + 1;
                return new JsonObject { ["panelNumber"] = number, ["contents"] = Json.Copy(panels[number - 1]) };
            }
            var todayPanel = Panel(days);
            foreach (var content in Json.Objects(todayPanel["contents"]))
                c.Store.AddGift(c.Player, content["giftableType"].ToString(), Json.Int(content["giftableId"]), Json.Int(content["amount"]), "login bonus");
            var totalDays = bonus["totalDays"].AsArray().Select(n => (int)n).ToList();
            var acquired = totalDays.Contains(days + 1);
            if (acquired)
                c.Store.AddGift(c.Player, bonus["totalGift"]["giftableType"].ToString(), Json.Int(bonus["totalGift"]["giftableId"]), Json.Int(bonus["totalGift"]["amount"]), "total login bonus");
            return new JsonObject
            {
                ["normalLoginBonus"] = new JsonObject { ["loginBonusSheetId"] = bonus["sheetId"].DeepClone(), ["today"] = todayPanel, ["tomorrow"] = Panel(days + 1) },
                ["totalLoginBonus"] = new JsonObject { ["loginDaysCount"] = days + 1, ["acquired"] = acquired },
                ["specialLoginBonus"] = null,
            };
        }
    }
}
