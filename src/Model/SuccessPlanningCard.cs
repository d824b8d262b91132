/*
 * Models a card in the planning card game. A card can be built from a master row, from special
 * deck data, from a string row, or by copying another card. It tracks its remaining lifetime,
 * classifies itself by card group, and loads its effects and conditions from master data on first
 * use unless they are set directly. Its point values and intimacy come from its positive effects.
 */
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.SuccessCardGame;

namespace Minerel.Model
{
    using System.Collections.Generic;
    using System.Linq;

    public class SuccessPlanningCard
    {
        public enum CardRootCategory
        {
            Story = 0,
            Order,
            Supporter
        }

        public enum CardTypeCategory
        {
            Nomal = 0,
            Special
        }

        /// <summary>
        /// These group ids mark action, bomb and lucky bomb cards; any other group counts as
        /// training unless the card is Special.
        /// </summary>
        const int ActionCardGroupId = 100;
        const int BombCardGroupId = 200;
        const int LuckyBombCardGroupId = 300;

        public int id;
        public string title;
        public string description;
        public int cardGroup;
        public int rarity;
        public int level;

        public int maxLifetime;
        public int imageId;

        public int pricePointPower;
        public int pricePointTechnique;
        public int pricePointSpeed;

        /// <summary>
        /// Lifetime left: it starts at maxLifetime, and DecrementLifeTime lowers it with no floor.
        /// </summary>
        private int _currentlifetime;
        /// <summary>
        /// _effects and _conditions stay null until a getter loads them from master data by id, or
        /// until a setter replaces them.
        /// </summary>
        private List<SuccessPlanningCardEffect> _effects;
        private List<SuccessPlanningCardCondition> _conditions;

        public CardRootCategory rootCategory;
        public CardTypeCategory typeCategory;

        public SuccessPlanningCard(){}

        /// <summary>
        /// level stays 0. The card starts as Nomal, not additional, with full lifetime.
        /// </summary>
        public SuccessPlanningCard(Master.SuccessPlanningCard model, CardRootCategory cardRootCategory = CardRootCategory.Story)
        {
            this.id = model.id;
            this.title = model.title;
            this.description = model.description;
            this.cardGroup = model.cardGroup;
            this.rarity = model.rarity;
            this.maxLifetime = model.lifetime;
            this.imageId = model.imageId;
            this.pricePointPower = model.pricePointPower;
            this.pricePointTechnique = model.pricePointTechnique;
            this.pricePointSpeed = model.pricePointSpeed;
            this._currentlifetime = maxLifetime;
            this.rootCategory = cardRootCategory;
            this.typeCategory = CardTypeCategory.Nomal;

            AdditionalCard = false;
        }

        /// <summary>
        /// Special deck cards have no lifetime and no prices, description stays null, and supporter
        /// chooses Supporter over Story as the root.
        /// </summary>
        public SuccessPlanningCard(StoryStartResponse.SpecialDeckCard data, int level, bool supporter)
        {
            this.id = data.id;
            this.title = data.title;
            this.cardGroup = data.cardGroup;
            this.maxLifetime = 0;
            this.rarity = data.rarity;
            this.level = level;
            this.imageId = data.imageId;
            this.pricePointPower = 0;
            this.pricePointTechnique = 0;
            this.pricePointSpeed = 0;
            this._currentlifetime = maxLifetime;
            this.rootCategory = supporter ? CardRootCategory.Supporter : CardRootCategory.Story;
            this.typeCategory = CardTypeCategory.Special;

            AdditionalCard = false;
        }

        /// <summary>
        /// Reads id, title, cardGroup and rarity from positions 0 to 3, so data needs at least four
        /// entries. An unparsable number becomes 0, and all other fields keep their defaults.
        /// </summary>
        public SuccessPlanningCard(IList<string> data)
        {
            id = StringToInt(data[0]);
            title = data[1];
            cardGroup = StringToInt(data[2]);
            rarity = StringToInt(data[3]);
        }

        /// <summary>
        /// Copies the shared fields but not level, typeCategory or the cached effects and
        /// conditions. A copy of a Special card therefore becomes Nomal and reloads its effects by
        /// id, and its lifetime restarts at maxLifetime.
        /// </summary>
        protected SuccessPlanningCard(SuccessPlanningCard model)
        {
            id = model.id;
            title = model.title;
            description = model.description;
            cardGroup = model.cardGroup;
            rarity = model.rarity;
            maxLifetime = model.maxLifetime;
            imageId = model.imageId;
            pricePointPower = model.pricePointPower;
            pricePointTechnique = model.pricePointTechnique;
            pricePointSpeed = model.pricePointSpeed;
            rootCategory = model.rootCategory;
            _currentlifetime = maxLifetime;
        }

        public bool ActionCard { get { return cardGroup == ActionCardGroupId; } }
        public bool BombCard { get { return cardGroup == BombCardGroupId; } }
        /// <summary>
        /// A card counts as training only when it is in none of the three groups and is not
        /// Special; for example, group 100 is an action card, while group 5 on a Nomal card is
        /// training.
        /// </summary>
        public bool TrainingCard { get { return !ActionCard && !BombCard && !LuckyBombCard && !SpecialPracticeCard; } }
        public bool LuckyBombCard { get { return cardGroup == LuckyBombCardGroupId; } }
        public bool SpecialPracticeCard { get { return typeCategory == CardTypeCategory.Special; } }
        public bool AdditionalCard { get; set; }

        /// <summary>
        /// Sums the power, speed and technique points and maps the total through the intimacy curve
        /// master; for example, 3 power and 2 speed look up a total of 5.
        /// </summary>
        public int Intimacy { get { return Manager.Master.SuccessIntimacyCurve.GetByTotalPoint(GetPowerPoint() + GetSpeedPoint() + GetTechniquePoint()); } }

        /// <summary>
        /// カードの残り寿命
        /// </summary>
        public int Currentlifetime { get { return _currentlifetime; } }

        /// <summary>
        /// カードの能力一覧
        /// </summary>
        public List<SuccessPlanningCardEffect> PositiveEffects
        {
            get
            {
                // Both effect getters share one cache and return new filtered lists, so changing a
                // returned list does not alter the card.
                if (_effects == null)
                    _effects = Manager.Master.SuccessPlanningCardEffect.GetByCardId(id);
                return _effects.FindAll(a => a.positive);
            }
        }

        public List<SuccessPlanningCardEffect> NegativeEffects
        {
            get
            {
                if (_effects == null)
                    _effects = Manager.Master.SuccessPlanningCardEffect.GetByCardId(id);
                return _effects.FindAll(a => !a.positive);
            }
        }

        /// <summary>
        /// カードの条件一覧
        /// </summary>
        public List<SuccessPlanningCardCondition> Conditions
        {
            get
            {
                // Unlike the effect getters, this returns the cached list itself, so changing it
                // changes the card's conditions.
                if (_conditions == null)
                    _conditions = Manager.Master.SuccessPlanningCardCondition.GetByCardId(id);
                return _conditions;
            }
        }

        public bool CanBePlayWith(int group) //ワイルドに入るかどうかの処理
        {
            // True when the group matches, or when a positive WildGroup effect has a value equal
            // to the group; for example, a group-2 card with WildGroup 4 plays with 2 or 4.
            return cardGroup == group || PositiveEffects.Any(e => e.Effect == SuccessCardEffectEnum.WildGroup && e.value == group);
        }

        /// <summary>
        /// 力点props
        /// </summary>
        public int GetPowerPoint()
        {
            // Only the first matching effect counts, so a second GetPointPower effect is ignored;
            // no match gives 0.
            var model = PositiveEffects.Find(a => a.Effect == SuccessCardEffectEnum.GetPointPower);
            return model != null ? model.value : 0;
        }

        /// <summary>
        /// 技点props
        /// </summary>
        public int GetTechniquePoint()
        {
            var model = PositiveEffects.Find(a => a.Effect == SuccessCardEffectEnum.GetPointTechnique);
            return model != null ? model.value : 0;
        }

        /// <summary>
        /// 速点props
        /// </summary>
        public int GetSpeedPoint()
        {
            var model = PositiveEffects.Find(a => a.Effect == SuccessCardEffectEnum.GetPointSpeed);
            return model != null ? model.value : 0;
        }

        public SuccessCardScore GetPrice()
        {
            return new SuccessCardScore(pricePointPower, pricePointSpeed, pricePointTechnique);
        }

        /// <summary>
        /// カードの能力をセットする
        /// </summary>
        public void SetEffects(IEnumerable<SuccessPlanningCardEffect> effects)
        {
            // Copies the sequence, so later changes to the source do not reach the card; a null
            // argument throws.
            _effects = new List<SuccessPlanningCardEffect>(effects);
        }

        /// <summary>
        /// カードの条件をセットする
        /// </summary>
        public void SetConditions(IEnumerable<SuccessPlanningCardCondition> conditions)
        {
            _conditions = new List<SuccessPlanningCardCondition>(conditions);
        }

        /// <summary>
        /// カードの寿命を初期化する
        /// </summary>
        public void ResetLifeTime()
        {
            _currentlifetime = maxLifetime;
        }

        public void DecrementLifeTime()
        {
            // Has no lower bound, so decrementing past zero gives a negative lifetime.
            _currentlifetime--;
        }

        /// <summary>
        /// このカードをコピーして、追加カードを生成する。
        /// </summary>
        public SuccessPlanningCard CopyAsProduct()
        {
            // AdditionalCard is what marks the product, because the copy constructor never sets
            // it.
            var card = new SuccessPlanningCard(this);
            card.AdditionalCard = true; // 追加カードとしてマーク

            return card;
        }

        int StringToInt(string value)
        {
            int val;
            // A failed TryParse leaves val at 0, so "abc" or null becomes 0 without any error.
            int.TryParse(value, out val);
            return val;
        }
    }
}
