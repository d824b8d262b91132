/*
 * Drives the home screens' write requests through Connect against the running server and checks
 * each change in the static Player models, often twice: once in the model the write's own answer
 * updated, and again after a fresh read. Each test first reads what it needs (user, characters,
 * order, gifts, products), picks a target from those models, fills the task's path and Param,
 * sends it, and then compares numbers taken before the call with those after. FreshUser and
 * CacheEnabled = false make the follow-up read go to the server, so a change kept only in the
 * local model would fail the check. All tests share the Player statics, which Dispose clears after
 * each one.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Network;
using Minerel.Manager;
using Minerel.Model;
using Xunit;
using P = Minerel.Manager.Player;

namespace Minerel.Tests
{
    /// <summary>The home screens' write paths, each task's params set as the scene that sends it sets them.</summary>
    public partial class ServerTaskTests
    {
        /// <summary>
        /// A UserTask with caching turned off, so that after a write it reads the user back from
        /// the server instead of reusing an earlier answer.
        /// </summary>
        static UserTask FreshUser() { var user = new UserTask(); user.CacheEnabled = false; return user; }

        [Fact]
        public void AwakeningReplacesTheCharacterAndUsesUpTheMaterial()
        {
            // Spare reads characters and order and returns those outside the starting positions
            // and the captain, so a material can be spent without touching the team.
            var spare = Spare();
            // The first owned character that has an awakening entry; the material below is any
            // spare with another id, so the target is never consumed as its own material.
            var target = P.Character.Characters.First(c => c.GetAwakening() != null);
            var awakening = target.GetAwakening();
            var stuff = spare.First(c => c.id != target.id);
            // CharacterAwakeningScene.Execute: the owned id and the awakening id in the path, the materials in the body.
            var awake = new CharactersAwakeTask(new[] { target.id.ToString(), awakening.id.ToString() });
            awake.Param.characterStuffs = new List<ulong> { stuff.id };
            Assert.Null(Connect(awake));

            // The owned id stays the same while its master characterId becomes the awakening's
            // result, checked first in the model the write updated and then after a full character
            // read.
            Assert.Equal(awakening.resultCharacterId, P.Character.Characters.Single(c => c.id == target.id).characterId);
            Assert.Null(Connect(new CharactersTask()));
            Assert.Equal(awakening.resultCharacterId, P.Character.GetCharacterById(target.id).characterId);
            // GetCharacterById returns null for the spent material once the fresh list no longer
            // holds it.
            Assert.Null(P.Character.GetCharacterById(stuff.id));
        }

        [Fact]
        public void SkillUpgradeReplacesTheSkillAndSpendsPoints()
        {
            Assert.Null(Connect(new UserTask(), new CharactersTask()));
            // Picks a character with a level 1 skill; the level 2 entry of the same skill tree in
            // the master list is the upgrade target, and Single fails if the tree has no level 2
            // entry or more than one.
            var target = P.Character.Characters.First(c => c.Skills.Any(k => k.SkillMaster?.level == 1));
            var owned = target.Skills.First(k => k.SkillMaster?.level == 1);
            var next = Minerel.Manager.Master.Skill.ObjectList.Single(k => k.skillTreeId == owned.SkillMaster.skillTreeId && k.level == 2);
            // Small skill points before the call; the answer must lower them by exactly
            // next.requireSmall, e.g. 30 points and a cost of 10 leave 20.
            int points = P.User.Get.user.skillPoints.small;
            // SkillFloweringItemUpgradable.Request: the owned skill of the tree in the path, resource and level in the body.
            var skill = new CharactersSkillsTask(new[] { target.id.ToString(), owned.skillId.ToString() });
            // POINT selects payment in skill points, which is why the small point count is what
            // gets checked below.
            skill.Param.resource = CharactersSkillsTask.POINT;
            skill.Param.levelTo = next.level;
            Assert.Null(Connect(skill));

            Assert.Equal(points - next.requireSmall, P.User.Get.user.skillPoints.small);
            Assert.Null(Connect(new CharactersTask()));
            // After a fresh read the character holds the new skill id in place of the old one, not
            // beside it.
            var skills = P.Character.GetCharacterById(target.id).Skills.Select(k => k.skillId).ToList();
            Assert.Contains(next.id, skills);
            Assert.DoesNotContain(owned.skillId, skills);
        }

        [Fact]
        public void FavouriteAndHomeCharacterShowInTheNextReads()
        {
            Assert.Null(Connect(new CharactersTask(), new MypageTask()));
            // The target must be neither a favourite nor the current home character, so both
            // writes change something that can be seen.
            var target = P.Character.Characters.First(c => !c.favorite && c.characterId != P.Mypage.Get.mypage.playerMypageCharacterId);
            // CharacterDetailScene: an unlocked card is sent as a favourite.
            var favorite = new CharactersFavoriteTask();
            favorite.Param.Favorites.Add(target.id);
            Assert.Null(Connect(favorite));
            // The favourite write sets the flag on the same model object already held, with no
            // reread in between.
            Assert.True(target.favorite);
            // MyPageFavoriteSettingConfirmDialog.OnOk: the owned character's id.
            var mypage = new MypageUpdateTask();
            // The update is sent with the owned id, but the read below returns the master
            // characterId, so the assertion compares against target.characterId.
            mypage.Param.playerMypageCharacterId = target.id;
            Assert.Null(Connect(mypage));

            // Emptying the character list and turning off the mypage cache make the checks below
            // rest only on the server's answers.
            P.Character.Get.characters.Clear();
            var read = new MypageTask();
            read.CacheEnabled = false;
            Assert.Null(Connect(new CharactersTask(), read));
            Assert.True(P.Character.GetCharacterById(target.id).favorite);
            // Read as a master id (Mypage.PlayerMypageCharacter, MyPageCharacterViewer).
            Assert.Equal(target.characterId, P.Mypage.Get.mypage.playerMypageCharacterId);
        }

        [Fact]
        public void AFielderTakesMatchExperienceAsAFielder()
        {
            Assert.Null(Connect(new CharactersTask()));
            // The fielder is chosen by its master data; after experience is added, the character's
            // own IsPitcher must still say false.
            var fielder = P.Character.Characters.First(c => !c.CharacterMaster.IsPitcher());
            // MatchResultScene.ApplyToCharacter: the match's experience, then the statuses that the character has.
            fielder.UpdateByAdditionalExperience(100);
            Assert.False(fielder.IsPitcher());
        }

        [Fact]
        public void ProfileChangeIsWhatTheNextUserReadReturns()
        {
            Assert.Null(Connect(new UserTask()));
            // ChangeUserStatusMode: the combo boxes' selected indexes, not ids; an index past the list keeps the current value.
            var change = new UserUpdateTask(new UserUpdateTask.RequestParameter(P.User.Get.user, "Kenta", "Kita", 2, 2));
            Assert.Null(Connect(change, FreshUser()));
            var user = P.User.Get.user;
            // The name goes through unchanged, the school name comes back with the suffix at index
            // 2 appended, and localId is the id found at list index 2, not the value 2.
            Assert.Equal(("Kenta", "Kita" + SharedConstants.I.schoolSuffixes[2], Minerel.Manager.Master.Local.ObjectList[2].id),
                (user.fullName, user.FullSchoolName, user.localId));

            // Count is one past the last suffix index and -1 lies outside the local list, so both
            // keep what the previous change set and only the school name itself changes.
            change = new UserUpdateTask(new UserUpdateTask.RequestParameter(P.User.Get.user, "Kenta", "Minami", SharedConstants.I.schoolSuffixes.Count, -1));
            Assert.Null(Connect(change, FreshUser()));
            Assert.Equal(("Minami" + SharedConstants.I.schoolSuffixes[2], Minerel.Manager.Master.Local.ObjectList[2].id),
                (P.User.Get.user.FullSchoolName, P.User.Get.user.localId));
        }

        [Fact]
        public void LoginBonusIsTakenOnceADayAndGoesToTheGiftBox()
        {
            // Clearing temp data first means IsReceived and LoginBonus below can only come from
            // this test's login bonus call.
            TempDataManager.ClearAll();
            Assert.Null(Connect(new GiftsTask()));
            int gifts = P.GiftUnReceived.Get.gifts.Count;
            // MyPageScene: the home page's read and the login bonus together.
            Assert.Null(Connect(new MypageTask(), new LoginBonusTask(), FreshUser()));
            var bonus = TempDataManager.LoginBonusData.LoginBonus;
            Assert.True(TempDataManager.LoginBonusData.IsReceived);
            Assert.Equal(P.User.Get.user.loginDaysCount, bonus.totalLoginBonus.loginDaysCount);
            var read = new GiftsTask();
            read.CacheEnabled = false;
            Assert.Null(Connect(read));
            // Each of today's bonus contents adds one unreceived gift, e.g. 3 gifts before and 2
            // contents give 5.
            Assert.Equal(gifts + bonus.normalLoginBonus.today.contents.Count, P.GiftUnReceived.Get.gifts.Count);

            // The day's second call answers no bonus, and the first one stays.
            Assert.Null(Connect(new LoginBonusTask()));
            // Same checks reference identity, so even an equal copy stored by the second call
            // would fail.
            Assert.Same(bonus, TempDataManager.LoginBonusData.LoginBonus);
        }

        [Fact]
        public void StarPiecesConvertFromTheRateOn()
        {
            Assert.Null(Connect(new UserTask()));
            // The user must start below the exchange rate, so the first conversion has nothing to
            // convert.
            Assert.True(P.User.Get.user.starPiece < SharedConstants.I.user.starPieceExchaneRate);
            var user = P.User.Get;
            bool done = false;
            // The header's conversion, as the home page and the gift box play it: below the rate it calls back at
            // once, with no request.
            var header = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("HeaderStarAnimations"));
            var convert = header.GetComponent<Minerel.Scene.HeaderStarAnimations>();
            convert.StarPieceConvert(header.transform, () => done = true);
            Assert.True(done);
            // The same user object shows the user model was not replaced.
            Assert.Same(user, P.User.Get);

            // The welcome gifts hold star pieces: from the rate on, the server converts them.
            Assert.Null(Connect(new GiftsTask()));
            var receive = new GiftReceiveNotifyTask();
            // Receiving every unreceived gift brings in the welcome star pieces, and FreshUser
            // reads the resulting counts.
            receive.Param.GiftIds.AddRange(P.GiftUnReceived.Get.gifts.Select(g => g.id));
            Assert.Null(Connect(receive, FreshUser()));
            int pieces = P.User.Get.user.starPiece, stars = P.User.Get.user.Star;
            // Now at or above the rate, the conversion sends a request, so its callback comes only
            // after the engine loop is stepped.
            Assert.True(pieces >= SharedConstants.I.user.starPieceExchaneRate);
            done = false;
            convert.StarPieceConvert(header.transform, () => done = true);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Stepping EngineLoop drives the request; the 30-second bound ends the wait, and
            // Assert.True(done) then fails instead of the test hanging.
            while (!done && clock.Elapsed < System.TimeSpan.FromSeconds(30))
            {
                UnityEngine.EngineLoop.Step();
            }
            Assert.True(done);
            // Pieces go down and stars go up; the exact amounts depend on the rate, so only the
            // direction is checked.
            Assert.True(P.User.Get.user.starPiece < pieces);
            Assert.True(P.User.Get.user.Star > stars);
        }

        [Fact]
        public void CapacityExtensionRaisesTheCapacityForItsStars()
        {
            Assert.Null(Connect(new UserTask()));
            // The values before the purchase and the capacity rule give the expected numbers, e.g.
            // capacity 100, increasedByUpgraded 5 and starRequired 50 from 200 stars give 105 and
            // 150.
            var before = P.User.Get.user;
            int capacity = before.characterCapacity, stars = before.Star;
            var rule = SharedConstants.I.user.characterCapacity;
            // CapacityExtensionConfirmDialog.Request: no params; the result dialog reads the user after the task.
            Assert.Null(Connect(new UserCharacterCapacityTask()));
            // The task's own answer has already updated the user model.
            Assert.Equal(capacity + rule.increasedByUpgraded, P.User.Get.user.characterCapacity);
            Assert.Equal(stars - rule.starRequired, P.User.Get.user.Star);
            // A fresh user read confirms that the server kept the raised capacity.
            Assert.Null(Connect(FreshUser()));
            Assert.Equal(capacity + rule.increasedByUpgraded, P.User.Get.user.characterCapacity);
        }

        [Fact]
        public void ShopPurchaseWithStarsAddsTheItemAndCountsTheBuy()
        {
            Assert.Null(Connect(new UserTask(), new ItemsTask(), new ShopProductsTask()));
            // The first product paid in stars whose totalCount is above zero.
            var product = P.ShopItem.Get.shopProducts.First(p => p.pointResourceType == "PointResource::Star" && p.totalCount > 0);
            // Parse splits the giftable type string; its second out value is cast through int to
            // ItemType to select the held items.
            GiftableTypeHelper.Parse(product.content.giftableType, out _, out object type);
            // Sums amount over every item row of that type and id, so the count does not depend on
            // how the rows are grouped.
            int Held() => P.Item.Get.items.Where(i => i.itemType == (ItemType)(int)type && i.itemId == product.content.giftableId).Sum(i => i.amount);
            int held = Held(), stars = P.User.Get.user.Star;
            // ExchangeItemConfirmDialog.Request: the product's id, then the product list again without the cache.
            Assert.Null(Connect(new ShopProductsPurchaseTask(new[] { product.id.ToString() }), new ShopProductsTask { CacheEnabled = false }));

            Assert.Equal(held + product.content.amount, Held());
            Assert.Equal(stars - (int)product.pointResourceAmount, P.User.Get.user.Star);
            // The uncached product list read after the purchase shows the limit one lower, e.g. 3
            // becomes 2.
            Assert.Equal(product.PurchaseLimit - 1, P.ShopItem.Get.shopProducts.Single(p => p.id == product.id).PurchaseLimit);
        }

        [Fact]
        public void UnpaidStarPurchaseGetsTheStoresErrorAndGrantsNothing()
        {
            Assert.Null(Connect(new UserTask(), new FetchAndroidProductsTask()));
            var user = P.User.Get;
            // IapManagerAndroid: the store's transaction sent as its payload.
            var verify = new VerifyReceiptAndroidTask();
            // The order id and signature are fixed test strings; the server must answer the
            // verification with an error.
            verify.AddRequestBody(new Minerel.Iap.Android.IapManagerAndroid().GetPayload(new Minerel.Iap.Android.IapTransactionAndroid(
                new Prime31.GooglePurchase { productId = "star_60", orderId = "1", signature = "s" })));
            Assert.NotNull(Connect(verify));

            // The failed call left the user model untouched, and the fresh read below shows that
            // the server added no stars either.
            Assert.Same(user, P.User.Get);
            int stars = user.user.Star;
            Assert.Null(Connect(FreshUser()));
            Assert.Equal(stars, P.User.Get.user.Star);
        }
    }
}
