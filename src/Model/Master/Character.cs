using System;
using Minerel.Manager;
using Minerel.Model.Enum;

namespace Minerel.Model.Master
{
    /// <summary>
    /// キャラクターマスタモデル: one card of a character profile, at one rarity.
    /// </summary>
    [Serializable]
    public class Character : IMasterRecordKey
    {
        public int id;
        public int characterProfileId;
        /// <summary>
        /// The RarityEnum value.
        /// </summary>
        public int rarity;
        /// <summary>
        /// The Element value, 1 to 4.
        /// </summary>
        public int element;
        public int growthType;
        /// <summary>
        /// Cards of one group share their limit-break materials.
        /// </summary>
        public int groupId;
        public int imageId;
        public int backgroundImageId;
        public int soundId;
        public string asKnownAs;
        public int baseCombineExp;
        public int battingHand;
        public int throwingHand;
        public int battingFormId;
        public int throwingFormId;
        public int potentialId;
        public int fielderStatusId;
        /// <summary>
        /// 0 for a character that does not pitch.
        /// </summary>
        public int pitcherStatusId;
        public int fielderSuitabilityId;
        public int pitcherSuitabilityId;
        public int excessId;
        /// <summary>
        /// The Position.Index shown on the thumbnail.
        /// </summary>
        public int thumbnailPrimaryPosition;
        public bool canBeMypageCharacter;
        public bool combineStuffCharacter;
        public bool sellStuffCharacter;
        public int sellPriceClubBudget;
        public int sellPricePocketMoney;
        public int firstTimeEncounterEpisodeId;
        public int awakeningEpisodeId;

        public int RecordKey { get { return this.id; } }

        public RarityEnum Rarity { get { return (RarityEnum)this.rarity; } }

        public Element Element { get { return IntToElement(this.element); } }

        public static Element IntToElement(int element)
        {
            return (Element)element;
        }

        /// <summary>
        /// The card this one awakens from, or this card when it is not an awakened one.
        /// </summary>
        public Character RarityBefore
        {
            get
            {
                var awakening = Manager.Master.Awakening.GetByResultCharacterId(this.id);
                if (awakening == null)
                    return this;
                return Manager.Master.Character.Get(awakening.baseCharacterId) ?? this;
            }
        }

        public CharacterPotential CharacterPotentialMaster
        {
            get { return Manager.Master.CharacterPotential.Get(this.potentialId); }
        }

        public CharacterFielderStatus CharacterFielderStatusMaster
        {
            get { return Manager.Master.CharacterFielderStatus.Get(this.fielderStatusId); }
        }

        /// <summary>
        /// Null for a character that does not pitch.
        /// </summary>
        public CharacterPitcherStatus CharacterPitcherStatusMaster
        {
            get { return this.IsPitcher() ? Manager.Master.CharacterPitcherStatus.Get(this.pitcherStatusId) : null; }
        }

        public CharacterExcess CharacterExcess
        {
            get { return Manager.Master.CharacterExcess.Get(this.excessId); }
        }

        public CharacterProfile GetCharacterProfile()
        {
            return Manager.Master.CharacterProfile.Get(this.characterProfileId);
        }

        public bool IsPitcher()
        {
            return this.pitcherStatusId != 0;
        }

        /// <summary>
        /// A material card only feeds level-ups or is sold; it never plays.
        /// </summary>
        public bool IsMaterial()
        {
            return this.combineStuffCharacter || this.sellStuffCharacter;
        }

        public bool IsSameGroup(Character other)
        {
            return other != null && this.groupId == other.groupId;
        }

        /// <summary>
        /// The level cap of the card's rarity; SSR and above share the SSR cap.
        /// </summary>
        public int GetMaxLevel()
        {
            var levelMax = SharedConstants.I.character.levelMax;
            switch (this.Rarity)
            {
                case RarityEnum.N:
                    return levelMax.n;
                case RarityEnum.R:
                    return levelMax.r;
                case RarityEnum.SR:
                    return levelMax.sr;
                default:
                    return levelMax.ssr;
            }
        }

        /// <summary>
        /// A new player character of this card at the level, with the exp of that level, the
        /// starting condition and its inborn skills.
        /// </summary>
        public Model.Character CreateCharacter(int level)
        {
            var character = new Model.Character
            {
                characterId = this.id,
                level = level,
                condition = SharedConstants.I.condition.initial,
            };
            character.exp = character.GetTotalExpLevelAt(level);
            character.SkillInitInborn();
            return character;
        }
    }
}
