/*
 * Holds state passed between scenes in static holder objects, which the static constructor creates
 * once and which any code can reach. Most holders pair public fields with a Clear method. ClearAll
 * resets them in one call, together with the ModelChangeCommonDialog data and the rank-up count.
 * ClearAll leaves CharacterDetailData and the banner texture cache untouched, so their contents
 * survive it.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Minerel.GUI;
using Minerel.Model;
using Minerel.Scene;

namespace Minerel.Manager
{
    public static class TempDataManager
    {
        /// <summary>
        /// ClearAll does not reset this holder; its own Clear must be called directly.
        /// </summary>
        public static CharacterDetailTempData CharacterDetailData { get; private set; }

        /// <summary>
        /// キャラクター詳細データ
        /// </summary>
        public static CharacterTalentTempData CharacterTalentData { get; private set; }

        /// <summary>
        /// マイページデータ
        /// </summary>
        public static MyPageTempData MyPageData { get; private set; }

        public static DialogTempData DialogData { get; private set; }

        public static OrderTempData OrderData { get; private set; }

        public static OrderReplaceTempData OrderReplaceData { get; private set; }

        public static OrderSetTempData OrderSetData { get; private set; }

        public static LoginBonusTempData LoginBonusData { get; private set; }

        public static ApologyTempData ApologyData { get; private set; }

        /// <summary>
        /// ClearAll does not reset this cache and it has no clear method, so entries are only ever
        /// added or replaced.
        /// </summary>
        public static AnnouncementBannerImageCache AnnouncementBannerCache { get; private set; }

        /// <summary>
        /// 城の絵変更の有無
        /// </summary>
        public static Dialog.ModelChangeCommonDialog.Data ModelChangeCommonDialogData { get; set; }

        /// <summary>
        /// ユーザーランクアップの回数
        /// </summary>
        public static int UserRankupValue { get; set; }

        static TempDataManager()
        {
            CharacterDetailData = new CharacterDetailTempData();
            CharacterTalentData = new CharacterTalentTempData();
            MyPageData = new MyPageTempData();
            DialogData = new DialogTempData();
            OrderData = new OrderTempData();
            OrderReplaceData = new OrderReplaceTempData();
            OrderSetData = new OrderSetTempData();
            LoginBonusData = new LoginBonusTempData();
            ApologyData = new ApologyTempData();
            AnnouncementBannerCache = new AnnouncementBannerImageCache();
            ModelChangeCommonDialogData = null;
            // The rank-up count starts at 1, and ClearAll restores that same value rather than 0.
            UserRankupValue = 1;
        }

        /// <summary>
        /// Resets the holders in place instead of replacing them, so references that callers hold
        /// to a holder stay valid.
        /// </summary>
        public static void ClearAll()
        {
            CharacterTalentData.Clear();
            MyPageData.Clear();
            DialogData.Clear();
            OrderData.Clear();
            OrderReplaceData.Clear();
            OrderSetData.Clear();
            LoginBonusData.Clear();
            ApologyData.Clear();
            ModelChangeCommonDialogData = null;
            UserRankupValue = 1;
        }

        /// <summary>
        /// The static constructor does not create an instance of this class, so whoever uses it
        /// must create its own.
        /// </summary>
        public class TitleTempData
        {
            public bool isShownAttentionView;

            public void Clear()
            {
                this.isShownAttentionView = false;
            }
        }

        public class CharacterDetailTempData
        {
            public Character character;
            public CharacterDetailScene.DisplayMode pokeMode;

            public void Clear()
            {
                this.character = null;
                // Clearing drops the character and also returns the display mode to Normal.
                this.pokeMode = CharacterDetailScene.DisplayMode.Normal;
            }
        }

        public class CharacterTalentTempData
        {
            public ulong characterId;

            public void Clear()
            {
                this.characterId = 0;
            }
        }

        public class MyPageTempData
        {
            public bool isDisplayedAnnounement;

            public void Clear()
            {
                this.isDisplayedAnnounement = false;
            }
        }

        public class DialogTempData
        {
            public object data;

            /// <summary>
            /// data is untyped, so a reader must cast it to whatever type the writer stored.
            /// </summary>
            public void Clear()
            {
                this.data = null;
            }
        }

        public class OrderTempData
        {
            public List<TeamCharacter> orderList;
            public CharacterStatusList.Mode statusListMode;

            /// <summary>
            /// Only the list is reset; statusListMode keeps its last value across Clear and
            /// ClearAll.
            /// </summary>
            public void Clear()
            {
                this.orderList = null;
            }
        }

        public class OrderReplaceTempData
        {
            public Character orderReplaceBeforeData;
            public Character orderReplaceAfterData;
            public bool doReplace;
            // オーダー画面で選んだ種別
            public CharacterStatusList.Mode currentMode;

            /// <summary>
            /// currentMode is not reset, so the mode chosen on the order screen outlives Clear.
            /// </summary>
            public void Clear()
            {
                this.orderReplaceAfterData = null;
                this.orderReplaceBeforeData = null;
                this.doReplace = false;
            }
        }

        public class OrderSetTempData
        {
            public OrderSetScene.OrderSetTemplate overrideOrderData; // 上書き先の情報
            public bool set;

            /// <summary>
            /// Requires overrideOrderData to be set. Returns true when at least one character slot
            /// has a nonzero id, and false when every id is 0.
            /// </summary>
            public bool hasAnyMember()
            {
                return overrideOrderData.characters.Any(a => a.id != 0);
            }

            public void Clear()
            {
                this.overrideOrderData = null;
                this.set = false;
            }
        }

        public class LoginBonusTempData
        {
            public LoginBonus LoginBonus;
            public bool IsReceived; //ダイアログ表示で後でもらうを選んだらfalse

            public void Clear()
            {
                this.LoginBonus = null;
                IsReceived = false;
            }
        }

        public class ApologyTempData
        {
            public Apologies Apologies;
            public bool IsReceived; //ダイアログ表示で後でもらうを選んだらfalse

            public void Clear()
            {
                this.Apologies = null;
                IsReceived = false;
            }
        }

        public class AnnouncementBannerImageCache
        {
            // AnnouncementBannerのTextureImage.URLが画像のURLと同義であるため、URLをkeyにしている
            Dictionary<string, Texture> textureCache = new Dictionary<string, Texture>();

            // 画像がキャッシュに保存されていない場合は、保存する。dictionaryにkeyが登録されている場合はvalueを更新する
            public void Cache(string key, Texture value)
            {
                // Adds a new key or overwrites an existing one, the same result as assigning
                // through the indexer; a null key throws, as it does for any Dictionary.
                if (!this.textureCache.ContainsKey(key))
                {
                    this.textureCache.Add(key, value);
                    return;
                }

                this.textureCache[key] = value;
            }

            // keyがdictionaryに登録されていない場合は空のTextureを返す
            public Texture GetTexture(string key)
            {
                // A miss returns a new Texture that is created on each call and not stored, so
                // callers cannot detect a miss by checking for null.
                if (!this.textureCache.ContainsKey(key))
                {
                    return new Texture();
                }

                return this.textureCache[key];
            }
        }
    }
}
