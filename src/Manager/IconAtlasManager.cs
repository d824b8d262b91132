/*
 * Hands out sprites from several icon atlases. Each atlas is loaded from resources on first use by
 * a property that keeps it in a field. The Get methods turn an enum, a group number or a string
 * into a sprite key and look it up in the matching atlas, mostly returning null when the atlas
 * cannot be loaded. An asset bundle update event clears part of this cache, so those atlases load
 * again on their next access while the others keep their first instance.
 */
using UnityEngine;
using Minerel.Model.Enum;

namespace Minerel.Manager
{
    /// <summary>
    /// アイコンアトラス管理.
    /// 遅延読み込みを実装.
    /// </summary>
    public class IconAtlasManager : PersistentSingleton<IconAtlasManager>
    {

        /// <summary>
        /// アイテムアイコンアトラスのパス.
        /// </summary>
        private const string ItemAtlasPath = "Item/Item";

        /// <summary>
        /// キャラクタサムネイル大アトラスのパス.
        /// </summary>
        private const string CardThumbnailLargeAtlasPath = "CardThumbnailLarge/CardThumbnailLarge";

        /// <summary>
        /// キャラクタサムネイル小アトラスのパス.
        /// </summary>
        private const string CardThumbnailSmallAtlasPath = "CardThumbnailSmall/CardThumbnailSmall";

        /// <summary>
        /// キャラクタサムネイルSDアトラスのパス.
        /// </summary>
        private const string CardThumbnailSdAtlasPath = "CardThumbnailSd/CardThumbnailSd";

        /// <summary>
        /// カードフレームアトラスのパス.
        /// </summary>
        private const string CardThumbnailPartsAtlasPath = "Character/ThumbnailParts/ThumbnailParts";

        /// <summary>
        /// リーグランクアトラスのパス.
        /// </summary>
        private const string LeagueRankPath = "League/rank/rank";

        /// <summary>
        /// ストーリーランクアトラスのパス.
        /// </summary>
        private const string StoryRankSmallAtlasPath = "StoryRank/StoryRankSmall";

        /// <summary>
        /// キャラクタ詳細のカードグループのアトラスパス
        /// </summary>
        private const string CharaDetailCardGroupAtlasPath = "Character/Card/SuccessCardGroupIcon";

        /// <summary>
        /// 宝箱のアトラスパス
        /// </summary>
        private const string RewardAtlasPath = "Reward/Reward";

        /// <summary>
        /// アイテムアトラス.
        /// </summary>
        private IconAtlas itemAtlas;

        /// <summary>
        /// キャラクタサムネイル大アトラス.
        /// </summary>
        private IconAtlas cardThumbnailLargeAtlas;

        /// <summary>
        /// キャラクタサムネイル小アトラス.
        /// </summary>
        private IconAtlas cardThumbnailSmallAtlas;

        /// <summary>
        /// キャラクタサムネイルSDアトラス.
        /// </summary>
        private IconAtlas cardThumbnailSdAtlas;

        /// <summary>
        /// カードフレームアトラス.
        /// </summary>
        private IconAtlas cardThumbnailPartsAtlas;

        /// <summary>
        /// リーグランクアトラス.
        /// </summary>
        private IconAtlas leagueRankAtlas;

        /// <summary>
        /// ストーリーランクアトラス.
        /// </summary>
        private IconAtlas storyRankSmallAtlas;

        /// <summary>
        /// キャラクタ詳細のカードグループのアトラス
        /// </summary>
        private IconAtlas charaDetailCardGroupAtlas;

        /// <summary>
        /// 宝箱アトラス
        /// </summary>
        private IconAtlas rewardAtlas;

        /// <summary>
        /// Subscribes Reset to the static asset bundle update event for as long as this object is
        /// registered there.
        /// </summary>
        public IconAtlasManager()
        {
            AssetBundleManager.OnAssetBundleUpdated += Reset;
        }

        /// <summary>
        /// The Get methods go through these properties rather than the fields, so the lazy load
        /// always runs before a lookup.
        /// </summary>
        public IconAtlas ItemAtlas
        {
            get {
                // A failed load leaves the field null, so the load is tried again on each access
                // until it succeeds; every atlas property below works the same way.
                if (itemAtlas == null) {
                    itemAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.ItemAtlasPath);
                }
                return itemAtlas;
            }
        }

        public IconAtlas CardThumbnailLargeAtlas
        {
            get {
                // Cleared by Reset, so an asset bundle update forces a reload here.
                if (cardThumbnailLargeAtlas == null) {
                    cardThumbnailLargeAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.CardThumbnailLargeAtlasPath);
                }
                return cardThumbnailLargeAtlas;
            }
        }

        public IconAtlas CardThumbnailSmallAtlas
        {
            get {
                // Also cleared by Reset.
                if (cardThumbnailSmallAtlas == null) {
                    cardThumbnailSmallAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.CardThumbnailSmallAtlasPath);
                }
                return cardThumbnailSmallAtlas;
            }
        }

        public IconAtlas CardThumbnailSdAtlas
        {
            get {
                // Also cleared by Reset.
                if (cardThumbnailSdAtlas == null) {
                    cardThumbnailSdAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.CardThumbnailSdAtlasPath);
                }
                return cardThumbnailSdAtlas;
            }
        }

        public IconAtlas CardThumbnailPartsAtlas
        {
            get {
                // Not cleared by Reset, so this atlas keeps its first loaded instance after an
                // asset bundle update.
                if (cardThumbnailPartsAtlas == null) {
                    cardThumbnailPartsAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.CardThumbnailPartsAtlasPath);
                }
                return cardThumbnailPartsAtlas;
            }
        }

        public IconAtlas LeagueRankAtlas
        {
            get {
                // Not cleared by Reset either.
                if (leagueRankAtlas == null) {
                    leagueRankAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.LeagueRankPath);
                }
                return leagueRankAtlas;
            }
        }

        public IconAtlas StoryRankSmallAtlas
        {
            get {
                // Not cleared by Reset either.
                if (storyRankSmallAtlas == null) {
                    storyRankSmallAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.StoryRankSmallAtlasPath);
                }
                return storyRankSmallAtlas;
            }
        }

        public IconAtlas CharaDetailCardGroupAtlas
        {
            get {
                // Not cleared by Reset either.
                if (charaDetailCardGroupAtlas == null) {
                    charaDetailCardGroupAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.CharaDetailCardGroupAtlasPath);
                }
                return charaDetailCardGroupAtlas;
            }
        }

        public IconAtlas RewardAtlas
        {
            get {
                // Cleared by Reset, like the item and card thumbnail atlases.
                if (rewardAtlas == null) {
                    rewardAtlas = ResourceManager.I.LoadObject<IconAtlas>(IconAtlasManager.RewardAtlasPath);
                }
                return rewardAtlas;
            }
        }

        ~IconAtlasManager()
        {
            // Removes the handler added in the constructor.
            AssetBundleManager.OnAssetBundleUpdated -= Reset;
        }

        void Reset()
        {
            // Clears only the item, large, small, SD and reward atlases; the parts, league rank,
            // story rank and card group atlases stay loaded.
            itemAtlas = null;
            cardThumbnailLargeAtlas = null;
            cardThumbnailSmallAtlas = null;
            cardThumbnailSdAtlas = null;
            rewardAtlas = null;
        }

        /// <summary>
        /// The name is passed straight to the atlas, so which names resolve depends on the atlas
        /// asset.
        /// </summary>
        public Sprite GetCardThumbnailLarge(string name)
        {
            // Reading the property may trigger the lazy load; a null atlas yields a null sprite
            // instead of a failed lookup.
            if (CardThumbnailLargeAtlas == null) {
                return null;
            }
            return CardThumbnailLargeAtlas.GetSprite(name);
        }

        public Sprite GetCardThumbnailSmall(string name)
        {
            if (CardThumbnailSmallAtlas == null) {
                return null;
            }
            return CardThumbnailSmallAtlas.GetSprite(name);
        }

        public Sprite GetCardThumbnailSd(string name)
        {
            if (CardThumbnailSdAtlas == null) {
                return null;
            }
            return CardThumbnailSdAtlas.GetSprite(name);
        }

        public Sprite GetCardThumbnailParts(string name)
        {
            if (CardThumbnailPartsAtlas == null) {
                return null;
            }
            return CardThumbnailPartsAtlas.GetSprite(name);
        }

        public Sprite GetElementSprite(Element element)
        {
            string key = null;

            // Any element outside these four cases returns null before the parts atlas is touched.
            switch (element) {
                case Element.Flower:
                    key = "thum_element_1";
                    break;
                case Element.Butterfly:
                    key = "thum_element_2";
                    break;
                case Element.Wind:
                    key = "thum_element_3";
                    break;
                case Element.Moon:
                    key = "thum_element_4";
                    break;
                default:
                    return null;
            }

            // Goes through GetCardThumbnailParts, so a missing parts atlas also gives null.
            return GetCardThumbnailParts(key);
        }

        public Sprite GetItemIcon(string name)
        {
            if (ItemAtlas == null) {
                return null;
            }
            return ItemAtlas.GetSprite(name);
        }

        /// <summary>
        /// League rank icons are looked up by the raw name passed in, with no mapping.
        /// </summary>
        public Sprite GetLeagueRankIcon(string name)
        {
            if (LeagueRankAtlas == null) {
                return null;
            }
            return LeagueRankAtlas.GetSprite(name);
        }

        public Sprite GetStoryRankSmall(StoryRank storyRank)
        {
            // The key starts empty, so a rank not listed below reaches GetSprite with an empty
            // key.
            string key = string.Empty;

            switch (storyRank) {
                case StoryRank.G:
                    key = "StoryRank_small_g";
                    break;
                case StoryRank.F:
                    key = "StoryRank_small_f";
                    break;
                case StoryRank.E:
                    key = "StoryRank_small_e";
                    break;
                case StoryRank.D:
                    key = "StoryRank_small_d";
                    break;
                case StoryRank.C:
                    key = "StoryRank_small_c";
                    break;
                case StoryRank.B:
                    key = "StoryRank_small_b";
                    break;
                case StoryRank.A:
                    key = "StoryRank_small_a";
                    break;
                case StoryRank.S:
                    key = "StoryRank_small_s";
                    break;
                case StoryRank.SS:
                    key = "StoryRank_small_s1";
                    break;
                case StoryRank.SSS:
                    key = "StoryRank_small_s2";
                    break;
            }

            return StoryRankSmallAtlas.GetSprite(key);
        }

        public Sprite GetCharacterCardGroupSprite(int cardGroup)
        {
            // The null check runs before the switch, so a missing atlas returns null whatever the
            // group number is.
            if (CharaDetailCardGroupAtlas == null) {
                return null;
            }

            string key = string.Empty;

            // Groups 1 to 4 pick training images 001 to 004 and group 100 the action card image;
            // any other number leaves the key empty.
            switch (cardGroup) {
                case 1:
                    key = "com_img_training_001";
                    break;
                case 2:
                    key = "com_img_training_002";
                    break;
                case 3:
                    key = "com_img_training_003";
                    break;
                case 4:
                    key = "com_img_training_004";
                    break;
                case 100:
                    key = "com_img_actioncard";
                    break;
                default:
                    break;
            }

            return CharaDetailCardGroupAtlas.GetSprite(key);
        }

        public Sprite GetTreasureBoxTop(string rarity)
        {
            if (RewardAtlas == null) {
                return null;
            }
            // The rarity string is appended as is; for example rarity "3" looks up
            // treasureBoxTop3.
            return RewardAtlas.GetSprite("treasureBoxTop" + rarity);
        }

        public Sprite GetTreasureBoxBottom(string rarity)
        {
            if (RewardAtlas == null) {
                return null;
            }
            // Uses the same keying as the top sprite; for example rarity "3" gives
            // treasureBoxBottom3.
            return RewardAtlas.GetSprite("treasureBoxBottom" + rarity);
        }

        public Sprite GetBondsEvidence(string key)
        {
            if (RewardAtlas == null) {
                return null;
            }
            // Prefixes the key with bonds_evidence_ and reads from the reward atlas, which Reset
            // clears on bundle updates.
            return RewardAtlas.GetSprite("bonds_evidence_" + key);
        }
    }
}
