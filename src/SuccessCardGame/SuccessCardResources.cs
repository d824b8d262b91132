/*
 * Loads card-game sprites by building resource paths from a card's image id, rarity, category,
 * card group or effects, and caches each result by path. Every public getter goes through Load, so
 * each path reaches ResourceManager at most once for the life of this singleton.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードゲームの画像を読み込む。カードグループごとの枠や、カード効果のアイコンなど
    /// </summary>
    public class SuccessCardResources : NonMonoSingleton<SuccessCardResources>
    {
        /// <summary>
        /// D7 pads the id to seven digits, e.g. image id 42 becomes "Success/Card/card_0000042".
        /// </summary>
        private const string CardPathTemplate = "Success/Card/card_{0:D7}";
        /// <summary>
        /// The rarity is written in its default string form, with no padding.
        /// </summary>
        private const string RarityPathTemplate = "Success/Card/card_rarity_{0}";
        private const string UiPathTemplate = "Success/CardUi/{0}";

        private readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();

        public Sprite GetCardSprite(SuccessPlanningCard card) => Load(string.Format(CardPathTemplate, card.imageId));

        public Sprite GetCardRaritySprite(SuccessPlanningCard card) => Load(string.Format(RarityPathTemplate, card.rarity));

        /// <summary>
        /// The special flag picks the "card_back_sp" sprite, and otherwise the plain "card_back"
        /// sprite.
        /// </summary>
        public Sprite GetCardBack(bool special) => LoadUi(special ? "card_back_sp" : "card_back");

        public Sprite GetCharacterCardBack() => LoadUi("card_chara_back");

        public Sprite GetIconBase() => LoadUi("card_icon_base");

        /// <summary>
        /// 追加カードはカテゴリに関わらず追加カードのラベルになる
        /// </summary>
        public Sprite GetCardCategoryLabelSprite(SuccessPlanningCard.CardRootCategory category, bool additional)
            => LoadUi(additional ? "label_additional" : "label_" + category.ToString().ToLower());

        /// <summary>
        /// The card-group methods append the group number as written, e.g. group 3 gives
        /// "info_icon_3".
        /// </summary>
        public Sprite GetCardInfoIcon(int cardGroup) => LoadUi("info_icon_" + cardGroup);

        public Sprite GetCardInfoBase(int cardGroup) => LoadUi("info_base_" + cardGroup);

        public Sprite GetCardInfoStar(int cardGroup) => LoadUi("info_star_" + cardGroup);

        public Sprite GetCardInfoSquare(int cardGroup) => LoadUi("info_square_" + cardGroup);

        public Sprite GetSpecialPracticeInfoBase(int cardGroup) => LoadUi("sp_info_base_" + cardGroup);

        public Sprite GetPartnerIconBase(int cardGroup) => LoadUi("partner_icon_base_" + cardGroup);

        public Sprite GetPartnerIconFlame(int cardGroup) => LoadUi("partner_icon_frame_" + cardGroup);

        public Sprite GetPartnerIconFlameWithGauge(int cardGroup) => LoadUi("partner_icon_frame_gauge_" + cardGroup);

        public Sprite GetPartnerTypeFlame(int cardGroup) => LoadUi("partner_type_frame_" + cardGroup);

        /// <summary>
        /// 得点以外の効果のアイコン。効果の並び順
        /// </summary>
        public List<Sprite> GetActionEffectIcons(SuccessPlanningCard card, bool small)
            => GetEffectIcons(card.PositiveEffects, small ? "effect_s_" : "effect_");

        /// <summary>
        /// Bomb icons come from the card's negative effects, using the "bomb_effect_" prefix.
        /// </summary>
        public List<Sprite> GetBombEffectIcons(SuccessPlanningCard card)
            => GetEffectIcons(card.NegativeEffects, "bomb_effect_");

        private List<Sprite> GetEffectIcons(IEnumerable<SuccessPlanningCardEffect> effects, string prefix)
        {
            // The three point-gain effects are excluded; every other effect maps to prefix plus
            // its effect value.
            return effects
                .Where(e => e.Effect != SuccessCardEffectEnum.GetPointPower
                    && e.Effect != SuccessCardEffectEnum.GetPointSpeed
                    && e.Effect != SuccessCardEffectEnum.GetPointTechnique)
                .Select(e => LoadUi(prefix + e.effect))
                .Where(s => s != null)
                .ToList();
        }

        private Sprite LoadUi(string name) => Load(string.Format(UiPathTemplate, name));

        private Sprite Load(string path)
        {
            Sprite sprite;
            if (!_cache.TryGetValue(path, out sprite))
            {
                sprite = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(path);
                // A null result is cached as well, so a missing sprite is not looked up again;
                // nothing here removes entries.
                _cache[path] = sprite;
            }
            return sprite;
        }
    }
}
