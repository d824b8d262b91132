/*
 * Models one owned character: serialized fields (level, cumulative exp, condition, potential,
 * statuses, skills, breaking balls, excesses) plus JsonIgnore'd accessors that fill missing parts
 * from master data looked up by characterId. Combination exp flows from GetTotalLevelupExp, which
 * resolves each material from the player's characters and sums GetLevelupExp, a chain of
 * same-element/profile/group, level and campaign multipliers. Team evaluation adds status,
 * potential, inborn-skill and learned-skill scores in GetTotalEvaluateValueWithOut, then scales by
 * position suitability and optionally by condition. Status objects are cached in their fields, and
 * UpdateByAdditionalExperience recomputes level and rebuilds them after exp changes. BreakingBall
 * is a plain serialized record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Model
{
    public class Character
    {
        public const int BREAKING_BALL_SLOT_MAX = 4;
        /// <summary>
        /// Returned by GetCharacterProfileId when it is given a null character;
        /// DEFAULT_CHARACTER_ID is the master id CreateMob uses.
        /// </summary>
        public const int DEFAULT_CHARACTER_PROFILE_ID = 1;
        public const int DEFAULT_CHARACTER_ID = 1;
        /// <summary> レアリティで増えるスロット数の最大 (SkillSlots adds (int)Rarity to the base) </summary>
        public const int BorrowableMaxSkillCount = (int)RarityEnum.Ultimate_I;

        /// <summary> ユーザ固有のID </summary>
        public ulong id;

        /// <summary> 現在のレベル </summary>
        public int level;

        /// <summary> キャラクターの固有ID </summary>
        public int characterId;

        /// <summary> お気に入りか </summary>
        public bool favorite;

        /// <summary> コンディション </summary>
        public int condition;

        /// <summary> 累計経験値 </summary>
        public int exp;

        /// <summary> 新規か </summary>
        public bool isNew;              

        /// <summary> ポテンシャル </summary>
        public Potential potential;
        /// <summary>
        /// Returns the serialized potential when present; otherwise builds it once from the
        /// master's potential data and stores it in the field, so later reads and serialization see
        /// that same object.
        /// </summary>
        [JsonIgnore]
        public Potential Potential
        {
            get
            {
                if(potential == null) { potential = CharacterMaster.CharacterPotentialMaster.ToModel(); }
                return potential;
            }
        }

        /// <summary> 打者能力値 </summary>
        public FielderStatus fielderStatus;
        /// <summary>
        /// Built from the master's fielder data with this character passed in, then cached in the
        /// field. If the master lookup fails, the field stays null and the next read tries again.
        /// </summary>
        [JsonIgnore]
        public FielderStatus FielderStatus
        {
            get
            {
                if (fielderStatus == null)
                {
                    var character = CharacterMaster;
                    if (character != null)
                    {
                        fielderStatus = character.CharacterFielderStatusMaster.ToModel(this);
                    }
                }

                return fielderStatus;
            }
        }

        /// <summary> 投手能力値 </summary>
        public PitcherStatus pitcherStatus;
        /// <summary>
        /// Only characters whose master reports IsPitcher get a pitcher status; for everyone else
        /// this stays null, which is exactly what IsPitcher() tests. A serialized or preassigned
        /// value is returned as is without any master check.
        /// </summary>
        [JsonIgnore]
        public PitcherStatus PitcherStatus {
            get
            {
                if (pitcherStatus == null)
                {
                    var character = CharacterMaster;

                    if (character != null && character.IsPitcher())
                    {
                        // A pitcher with no pitcher master data logs an error and yields null
                        // without caching anything, so that character reads as a non-pitcher and
                        // each later read checks and logs again.
                        if (character.CharacterPitcherStatusMaster == null)
                        {
                            string errLog = "CharacterPitcherStatusMaster is null. characterId: {0}. pitcherStatusId: {1}";
                            Debug.LogError(string.Format(errLog, characterId, character.pitcherStatusId));
                            return null;
                        }
                        
                        pitcherStatus = character.CharacterPitcherStatusMaster.ToModel(this);
                    }
                }
                return pitcherStatus;
            }
        }

	    /// <summary> 所持スキル </summary>
        public List<Skill> skills;
        /// <summary>
        /// Reads through this property never see null, because an empty list is created and kept.
        /// InbornSkills, AvailableSkills and GetSkillGrade read the field directly, so they do not
        /// get this default.
        /// </summary>
        [JsonIgnore]
        public List<Skill> Skills
        {
            get
            {
                if (skills == null) { skills = new List<Skill>(); }
                return skills;
            }
            set
            {
                skills = value;
            }
        }

        /// <summary> 不安系スキルを後ろに並べる </summary>
        private static int CompareWorry(Skill a, Skill b)
        {
            // Returns 1 when only a is a worry skill and -1 when only b is, so non-worry skills
            // sort first. List.Sort is not stable, so skills within the same group may not keep
            // their original order.
            if (a.SkillMaster.isWorry && b.SkillMaster.isWorry)
            {
                return 0;
            }
            if (!a.SkillMaster.isWorry && b.SkillMaster.isWorry)
            {
                return -1;
            }
            if (a.SkillMaster.isWorry && !b.SkillMaster.isWorry)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Each read builds a new filtered list, so sorting it never reorders the stored skills.
        /// </summary>
        public List<Skill> InbornSkills
        {
            get
            {
                List<Skill> temp = (from a in skills where a.isInborn == true select a).ToList();
                temp.Sort(CompareWorry);
                return temp;
            }
        }
        /// <summary>
        /// Non-inborn skills, highest gradePoint first: for a=30 and b=10 the comparer returns
        /// 10-30=-20, placing the 30-point skill ahead.
        /// </summary>
        public List<Skill> AvailableSkills
        {
            get
            {
                List<Skill> temp = (from a in skills where a.isInborn == false select a).ToList();
                temp.Sort((a, b) => b.SkillMaster.gradePoint - a.SkillMaster.gradePoint);
                return temp;
            }
        }

        /// <summary> 所持可能スロット数 </summary>
        [JsonIgnore]
        public int SkillSlots
        {
            // The base slot count from shared constants plus the rarity's enum value; a base of 3
            // and a rarity whose value is 2 gives 5 slots.
            get
            {
                return SharedConstants.I.character.skillSlotBase + (int)this.Rarity;
            }
        }
        /// <summary> 変化球 </summary>
        public List<BreakingBall> breakingBalls;
        [JsonIgnore]
        public List<BreakingBall> BreakingBalls
        {
            get
            {
                if (breakingBalls == null) { breakingBalls = new List<BreakingBall>(); }
                return breakingBalls;
            }
        }

        /// <summary> 目覚めカウント </summary>
        public int awakedCount;

        /// <summary> レアリティ </summary>
        [JsonIgnore]
        public RarityEnum Rarity
        {
            // Dereferences the master with no null check, unlike GrowthType below.
            get { return this.CharacterMaster.Rarity; }
        }

        /// <summary> 育成タイプ </summary>
        [JsonIgnore]
        public GrowthTypeEnum GrowthType
        {
            get
            {
                // Falls back to Normal when no master exists; this value selects the growth table
                // used by GetLevelFromTotalExp and GetTotalExpLevelAt.
                var character = CharacterMaster;
                if (character != null)
                {
                    return (GrowthTypeEnum)character.growthType;
                }
                return GrowthTypeEnum.Normal;
            }
        }

        /// <summary>
        /// Serialized excess counts. The getter below creates an empty instance on first read,
        /// while the status-at-level methods read this field directly and add no excess bonus when
        /// it is null.
        /// </summary>
        public Excesses excesses;
        [JsonIgnore]
        public Excesses Excesses
        {
            get
            {
                if (excesses == null)
                {
                    excesses = new Excesses();
                }
                return excesses;
            }
        }

        [JsonIgnore]
        public Minerel.Model.Master.Character CharacterMaster
        {
            // Looked up again on every access; nothing is cached here, so a changed characterId
            // takes effect immediately.
            get { return Minerel.Manager.Master.Character.Get(this.characterId); }
        }

        [JsonIgnore]
        public int CharacterProfileId
        {
            get { return CharacterMaster.characterProfileId; }
        }
        [JsonIgnore]
        public Minerel.Model.Master.CharacterProfile ProfileMaster
        {
            get { return Minerel.Manager.Master.CharacterProfile.Get(CharacterProfileId); }
        }

        /// <summary>
        /// Static so callers holding a possibly null character still get a profile id.
        /// </summary>
        static public int GetCharacterProfileId(Character character)
        {
            if(character == null) { return DEFAULT_CHARACTER_PROFILE_ID; }
            return character.CharacterProfileId;
        }

        /// <summary>
        /// 最大レベルになっているか
        /// </summary>
        public bool IsMaxLevel()
        {
            // Compares the stored level, not exp, against the master's maximum.
            return GetMaxLevel() <= level;
        }

        public bool IsMaxPotential()
        {            
            // Pitchers count as fully grown only when both pitcher and fielder potentials are
            // maxed; others need only the fielder side.
            if (IsPitcher())
            {
                return Potential.IsPitcherMax() && Potential.IsFielderMax();
            }
            else
            {
                return Potential.IsFielderMax();
            }
        }

        /// <summary>
        /// 投手かどうか
        /// </summary>
        public bool IsPitcher()
        {
            // Reading PitcherStatus may build and cache the pitcher status, or log an error, as a
            // side effect.
            return PitcherStatus != null;
        }

        /// <summary>
        /// 強化時に消費するクラブの予算を算出する
        /// </summary>
        public int GetConsumeClubBudget(int materialNum)
        {
            // Budget grows linearly with this character's level and the material count: level 10,
            // 50 per level and 3 materials cost 1500.
            return level * SharedConstants.I.character.combine.clubBudgetPerLevel * materialNum;
        }

        /// <summary>
        /// 次のレベルアップまでに必要な経験値を算出(MAXレベルの場合は0)
        /// </summary>
        public int GetNextLevelExp(int addExp = 0)
        {
            // The early exit checks the stored level; the rest works on exp plus the preview
            // amount. With exp 100, addExp 50, and a growth table putting 150 at level 3 and 200
            // at level 4, the result is 200-100-50=50.
            if(IsMaxLevel())
            {
                return 0;
            }

            int curLevel = GetLevelFromTotalExp(this.exp + addExp);
            // A level already clamped to the maximum by GetLevelFromTotalExp has no next level, so
            // 0 is returned.
            if(GetMaxLevel() != curLevel)
            {
                return GetTotalExpLevelAt(curLevel + 1) - this.exp - addExp;
            }

            return 0;
        }

        /// <summary>
        /// 合成後のexpの合計を返す
        /// </summary>
        public int GetTotalLevelupExp(List<ulong> materialIds)
        {
            // Each id is resolved among the player's characters; unknown ids are skipped, and each
            // material's exp is computed with this character as the base.
            int totalExp = 0;
            foreach (var materialId in materialIds)
            {
                var character = Minerel.Manager.Player.Character.GetCharacterById(materialId);
                if (character == null) { continue; }
                var exp = character.GetLevelupExp(this);
                totalExp += exp;
                Debug.Log("ID :" + materialId + " exp : " + exp);
            }
            Debug.Log("Total exp : " + totalExp);
            return totalExp;
        }

        /// <summary>
        /// 素材として合成した場合に得られる経験値を算出する
        /// </summary>
        public int GetLevelupExp(Character baseCharacter)
        {
            // Steps run in this order and each result is cast to int, dropping fractions between
            // steps. Base 100 with a 1.5 same-element bonus gives 150; at level 31 of 50 the level
            // multiplier is 1.2, giving 180; with no campaign the result is 180.
            int exp = CharacterMaster.baseCombineExp;
            exp = (int)ApplySameCharacterExpBonus(exp, baseCharacter);
            exp = (int)ApplyLevelBasedExp(exp);
            exp = (int)ApplyCampaignExp(exp);
            return exp;
        }

        private double ApplyLevelBasedExp(double exp)
        {
            // Level 1 gives a multiplier of exactly 1; the bonus climbs linearly to
            // (max-1)/(3*max), about 0.33, at maximum level. The double cast keeps the division
            // from truncating.
            double multiplier = 1d + ((level - 1) / ((double)GetMaxLevel() * 3d));
            exp *= multiplier;
            return exp;
        }

        /// <summary>
        /// 指定キャラクターのexp量を上がるようなキャンペーンが開催中なら、キャンペーンの効果を適用したexp値をぶち込んであげる
        /// </summary>
        private double ApplyCampaignExp(double exp)
        {
            // The campaign's supply bonus only multiplies exp while the campaign reports it is
            // running; otherwise exp passes through unchanged.
            PlayerLevelupCampaign campaign = Player.LevelupCampaign.Get;
            if (campaign != null && campaign.IsDuringCampaign())
            {
                exp = exp * campaign.levelupCampaign.SupplyExpBonus;
            }
            return exp;
        }

        /// <summary>
        /// 同キャラクターが合成された場合のボーナスを適用する
        /// </summary>
        public double ApplySameCharacterExpBonus(double exp, Character baseCharacter)
        {
            // The three checks are independent and their multipliers stack: same element at 1.5
            // and same profile at 2 together give 3 times the exp.
            if (this.CharacterMaster.Element == baseCharacter.CharacterMaster.Element)
            {
                exp *= SharedConstants.I.character.combine.sameElementExpBonus;
            }
            if (this.ProfileMaster.id == baseCharacter.ProfileMaster.id)
            {
                exp *= SharedConstants.I.character.combine.sameProfileExpBonus;
            }
            if (this.CharacterMaster.IsSameGroup(baseCharacter.CharacterMaster))
            {
                exp *= SharedConstants.I.character.combine.sameGroupExpBonus;
            }
            return exp;
        }

        /// <summary>
        /// 指定したキャラに合成した場合に発生するボーナスを判定して列挙する
        /// </summary>
        public List<LevelupBonusEnum> GetLevelupBonus(Character baseCharacter)
        {
            var result = new List<LevelupBonusEnum>();
            // Probing with 1 detects whether any same-character multiplier applies; it only
            // registers when the combined product exceeds 1.
            var baseVal = 1d;
            if (ApplySameCharacterExpBonus(baseVal, baseCharacter) > baseVal)
            {
                // Each bonus is listed only while the base can still gain from it, so a maxed base
                // level suppresses the Exp entry.
                if (!baseCharacter.IsMaxLevel())
                {
                    result.Add(LevelupBonusEnum.Exp);
                }
            }
            if (this.CharacterMaster.IsSameGroup(baseCharacter.CharacterMaster))
            {
                // Reading Excesses on the base creates an empty Excesses for it when none exists.
                if (!baseCharacter.Excesses.IsMax())
                {
                    result.Add(LevelupBonusEnum.Excess);
                }
            }
            // Ability is listed when the material's potential would raise the base's potential,
            // judged with the base's pitcher flag, and the base is not fully maxed.
            if(baseCharacter.Potential.ContainsLevelup(this.Potential, baseCharacter.IsPitcher()))
            {
                if(!baseCharacter.IsMaxPotential())
                {
                    result.Add(LevelupBonusEnum.Ability);
                }
            }

            return result;
        }

        #region Positions
        /// <summary> もっとも適正の高いポジショングループを返す </summary>
        public Position.Group GetSuitablestPositionGroup()
        {
            // Maps the chosen position index to its group; materials yield the group for None.
            return Position.GetGroup(GetSuitablestPositionIndex());
        }

        public Position.Index GetSuitablestPositionIndex()
        {
            // Material characters have no position; others use the master's primary thumbnail
            // position as their most suitable one.
            if (CharacterMaster.IsMaterial()) { return Position.Index.None; }
            return (Position.Index)CharacterMaster.thumbnailPrimaryPosition;
        }
        #endregion

        /// <summary>
        /// These three return the cached statuses and potential unchanged.
        /// </summary>
        public FielderStatus GetTalentAppliedFielderStatus()
        {
            return FielderStatus;
        }

        public PitcherStatus GetTalentAppliedPitcherStatus()
        {
            return PitcherStatus;
        }

        public Potential GetTalentAppliedPotential()
        {
            return Potential;
        }

        public FielderStatus GetSuitabilityAppliedFielderStatus(Position.Index positionIndex)
        {
            // None and Pitcher keep a coefficient of 1; other positions scale by the fielder
            // suitability for that slot.
            float coefficient = 1f;
            if (positionIndex != Position.Index.None && positionIndex != Position.Index.Pitcher)
            {
                coefficient = ConvertPositionToCoefficient((PositionSuitabilityEnum)FielderStatus.suitability[positionIndex]);
            }

            // A new status holds the scaled values, each rounded up: meet 55 at Triangle (0.85)
            // gives 46.75, rounded to 47. Suitability is not copied onto the result.
            var status = new FielderStatus();
            status.meet = Mathf.CeilToInt(FielderStatus.meet * coefficient);
            status.power = Mathf.CeilToInt(FielderStatus.power * coefficient);
            status.agility = Mathf.CeilToInt(FielderStatus.agility * coefficient);
            status.defence = Mathf.CeilToInt(FielderStatus.defence * coefficient);
            return status;
        }

        public PitcherStatus GetSuitabilityAppliedPitcherStatus(Position.Index positionIndex)
        {
            float coefficient = 1f;
            if (positionIndex != Position.Index.None && positionIndex != Position.Index.Pitcher)
            {
                // Pitcher-side suitability is read through GetSuitabilityByPositionIndex rather
                // than by indexing.
                coefficient = ConvertPositionToCoefficient((PositionSuitabilityEnum)PitcherStatus.suitability.GetSuitabilityByPositionIndex(positionIndex));
            }

            var status = new PitcherStatus();
            status.ballSpeed = Mathf.CeilToInt(PitcherStatus.ballSpeed * coefficient);
            status.accuracy = Mathf.CeilToInt(PitcherStatus.accuracy * coefficient);
            status.stamina = Mathf.CeilToInt(PitcherStatus.stamina * coefficient);
            return status;
        }

        /// <summary>
        /// 打者ステータスの算出
        /// </summary>
        public FielderStatus GetFielderStatusLevelAt(int level)
        {
            // The level parameter hides the level field, so stats follow the master growth curve
            // at any requested level, not just the current one.
            var character = CharacterMaster;
            if (character == null) { return null; }
            var characterFielderStatus = character.CharacterFielderStatusMaster;
            if (characterFielderStatus == null) { return null; }
            FielderStatus fielderStatus = new FielderStatus();
            fielderStatus.meet = characterFielderStatus.Meet(level, GetMaxLevel());
            fielderStatus.power = characterFielderStatus.Power(level, GetMaxLevel());
            fielderStatus.agility = characterFielderStatus.Agility(level, GetMaxLevel());
            fielderStatus.defence = characterFielderStatus.Defence(level, GetMaxLevel());

            // Materials never receive excess bonuses. For others each bonus is the excess count
            // times the master's per-count gain: 3 meet excesses at 2 each add 6 meet.
            if (!character.IsMaterial())
            {
                var characterExcess = character.CharacterExcess;
                if (excesses != null && characterExcess != null)
                {
                    fielderStatus.meet += excesses.meet * characterExcess.meet;
                    fielderStatus.power += excesses.power * characterExcess.power;
                    fielderStatus.agility += excesses.agility * characterExcess.agility;
                    fielderStatus.defence += excesses.defence * characterExcess.defence;
                }
            }

            return fielderStatus;
        }

        /// <summary>
        /// 投手ステータスの取得
        /// </summary>
        public PitcherStatus GetPitcherStatusLevelAt(int level)
        {
            // Mirrors the fielder calculation with the three pitcher stats and the same material
            // and excess rules.
            var character = CharacterMaster;
            if (character == null) { return null; }
            var characterPitcherStatus = character.CharacterPitcherStatusMaster;
            if (characterPitcherStatus == null) { return null; }
            PitcherStatus pitcherStatus = new PitcherStatus();
            pitcherStatus.ballSpeed = characterPitcherStatus.BallSpeed(level, GetMaxLevel());
            pitcherStatus.accuracy = characterPitcherStatus.Accuracy(level, GetMaxLevel());
            pitcherStatus.stamina = characterPitcherStatus.Stamina(level, GetMaxLevel());

            if (!character.IsMaterial())
            {
                var characterExcess = character.CharacterExcess;
                if (excesses != null && characterExcess != null)
                {
                    pitcherStatus.ballSpeed += excesses.ballSpeed * characterExcess.ballSpeed;
                    pitcherStatus.accuracy += excesses.accuracy * characterExcess.accuracy;
                    pitcherStatus.stamina += excesses.stamina * characterExcess.stamina;
                }
            }

            return pitcherStatus;
        }
        
        /// <summary>
        /// 最大レベルの取得
        /// </summary>
        public int GetMaxLevel()
        {
            // No null check on the master, so a character id missing from master data fails here.
            return CharacterMaster.GetMaxLevel();
        }

        /// <summary>
        /// 総累計経験値から現在のレベルを算出する
        /// </summary>
        public int GetLevelFromTotalExp(int totalExp)
        {
            // The growth table's level is clamped to this character's maximum, so surplus exp
            // never pushes level past the cap.
            return Math.Min(Minerel.Manager.Master.GrowthType.GetLevelFromTotalExp((int)GrowthType, totalExp), GetMaxLevel());
        }

        /// <summary>
        /// レベルから総累計経験値を算出する
        /// </summary>
        public int GetTotalExpLevelAt(int level)
        {
            return Minerel.Manager.Master.GrowthType.GetTotalExpLevelAt((int)GrowthType, level);
        }

        /// <summary>
        /// 目覚め情報を取得
        /// </summary>
        public Minerel.Model.Master.Awakening GetAwakening()
        {
            // Awakening data is looked up with this character's id as the base character.
            return Minerel.Manager.Master.Awakening.GetByBaseCharacterId(this.characterId);
        }

        /// <summary>
        /// 生来スキルの初期化
        /// </summary>
        public void SkillInitInborn()
        {
            // Replaces the whole skill list with only the master's inborn skills, discarding any
            // learned skills already held.
            this.skills = (from Minerel.Model.Master.CharacterSkill cs in Minerel.Manager.Master.CharacterSkill.GetByCharacterId(this.characterId)
                           where cs.isInborn == true
                           select new Skill { skillId = cs.skillId, isInborn = cs.isInborn }).ToList();
        }

        /// <summary>
        /// 生来&習得できるスキルの初期化(DBで保持しているのもの)
        /// </summary>
        public void SkillInitAll()
        {
            // Rebuilds the list with every skill the master assigns, keeping each entry's inborn
            // flag.
            this.skills = (from Minerel.Model.Master.CharacterSkill cs in Minerel.Manager.Master.CharacterSkill.GetByCharacterId(this.characterId)
                           select new Skill { skillId = cs.skillId, isInborn = cs.isInborn }).ToList();
        }

        public Character CreateCharacter(int characterId)
        {
            // The new character starts at this character's current level. Excesses is a class, so
            // both characters share one Excesses object and changes through either show in both.
            Character character = Minerel.Manager.Master.Character.CreateCharacterByCharacterId(characterId, this.level);
            character.excesses = excesses; //超過UPは引き継ぐ
            return character;
        }

        public static Character CreateMob()
        {
            // A mob gets an empty pitcher status with a suitability object, so PitcherStatus is
            // non-null and IsPitcher() returns true without any master lookup.
            return new Character
            {
                characterId = DEFAULT_CHARACTER_ID,
                condition = SharedConstants.I.condition.initial,
                pitcherStatus = new PitcherStatus() { suitability = new PitcherSuitability() },
            };
        }

        /// <summary>
        /// 総合力を算出((ステータス+ポテンシャル+才能+スキル)*適正)
        /// </summary>
        public int GetTotalEvaluateValueWithOut(out int statusEvaluate, out int inbornEvaluate, out int skillEvaluate, bool isPitcher = false, Position.Index positionIndex = Position.Index.None, OrderRecommendEnum importanceStatus = OrderRecommendEnum.Balance)
        {
            // Four scores are added before scaling: level status, potential conversion points,
            // inborn skill grade points and learned skill grade points.
            int totalEvaluate = 0;
            int statusScore = GetStatusEvaluateValue();
            totalEvaluate += statusScore;
            int potientialScore = GetPotentialEvaluateValue();
            totalEvaluate += potientialScore;
            int inbornScore = GetInbornSkillEvaluateValue();
            totalEvaluate += inbornScore;
            uint skillGradeScore = GetSkillGradeScore();
            totalEvaluate += (int)skillGradeScore;

            float positionCoefficient = 0f;
            // In a pitcher slot a non-pitcher gets coefficient 0, zeroing every score. A fielder
            // slot passed Pitcher uses a flat 0.8; other fielder slots use the suitability
            // coefficient.
            if(isPitcher) // 投手枠(リリーフなど)
            {
                if(IsPitcher())
                {
                    positionCoefficient = GetPositionCoefficient(positionIndex);
                }
                else
                {
                    positionCoefficient = 0f;
                }
            }
            else if (positionIndex == Position.Index.Pitcher)
            {
                positionCoefficient = 0.8f;
            }
            else
            {
                positionCoefficient = GetPositionCoefficient(positionIndex);
            }

            // Example: 400+100+50+30=580 at SingleCircle (0.9) gives 522; with condition 5 under
            // Condition weighting, 522*1.2=626.4 rounds up to 627.
            totalEvaluate = Mathf.CeilToInt(totalEvaluate * positionCoefficient);

            if (importanceStatus == OrderRecommendEnum.Condition)
            {
                totalEvaluate = Mathf.CeilToInt(totalEvaluate * ConvertConditionToCoefficient(condition));
            }

            Debug.Log("[For Debug] user id : " + id + "character id : " + characterId + "`s Parameter => (総合力:" + statusScore + " + ポテンシャル:" + potientialScore + " + 才能合計評価:" + inbornScore + " + スキル合計評価:" + skillGradeScore +") * 適正" + positionCoefficient + " = " + totalEvaluate);

            // The parts use the position coefficient but not the condition factor and are rounded
            // separately, so their sum can differ from the returned total.
            statusEvaluate = Mathf.CeilToInt((statusScore + potientialScore) * positionCoefficient);
            inbornEvaluate = Mathf.CeilToInt(inbornScore * positionCoefficient);
            skillEvaluate = Mathf.CeilToInt(skillGradeScore * positionCoefficient);
            
            return totalEvaluate;
        }
        public int GetTotalEvaluateValue(bool isPitcher = false, Position.Index positionIndex = Position.Index.None, OrderRecommendEnum importanceStatus = OrderRecommendEnum.Balance)
        {
            int statusEvaluate, inbornEvaluate, skillEvaluate;
            // Runs the full calculation and discards the per-part breakdown.
            return GetTotalEvaluateValueWithOut(out statusEvaluate, out inbornEvaluate, out skillEvaluate, isPitcher, positionIndex, importanceStatus);
        }

        /// <summary>
        /// 総合力取得(ステータス)
        /// </summary>
        public int GetStatusEvaluateValue()
        {
            int totalStatus = 0;
            if (IsPitcher())
            {
                PitcherStatus pitcher = PitcherStatus;
                var commonEvaluationParam = Minerel.Manager.Master.CommonEvaluationParameter.Get(10000);
                if (pitcher != null)
                {
                    // Pitchers transform ballSpeed with the power and offset from the common
                    // evaluation parameter row fetched above, then add accuracy and stamina
                    // unchanged; fielders simply sum their four stats.
                    totalStatus = (Mathf.CeilToInt(Mathf.Pow(pitcher.ballSpeed, commonEvaluationParam.value1 / commonEvaluationParam.value2) - commonEvaluationParam.value3)) + pitcher.accuracy + pitcher.stamina;
                }
            }
            else
            {
                FielderStatus fielder = FielderStatus;
                if (fielder != null)
                {
                    totalStatus = fielder.meet + fielder.power + fielder.defence + fielder.agility;
                }
            }

            return totalStatus;
        }

        /// <summary>
        /// 総合力取得(ポテンシャル)
        /// </summary>
        public int GetPotentialEvaluateValue()
        {
            int totalPotential = 0;
            // The conversion table depends on pitcher or fielder. Each of the twelve potentials
            // finds the row matching its rank and adds that row's column for the same potential.
            var conversionPoint = Minerel.Manager.Master.TeamGradeScorePotentialConversion.GetPotentialConversionPoint(IsPitcher());
            if (conversionPoint == null || Potential == null) { return totalPotential; }
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Willpower.Value).willpower;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Durability.Value).durability;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Lucky.Value).lucky;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Intelligence.Value).intelligence;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Throwing.Value).throwing;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.BaseRunning.Value).baseRunning;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.BaseStealing.Value).baseStealing;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Leadership.Value).leadership;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Resiliency.Value).resiliency;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Stretch.Value).stretch;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Sharpness.Value).sharpness;
            totalPotential += conversionPoint.Find(a => a.rank == Potential.Quick.Value).quick;

            return totalPotential;
        }

        /// <summary>
        /// 総合力取得(才能)
        /// </summary>
        public int GetInbornSkillEvaluateValue()
        {
            int totalInbornSkill = 0;
            if (Skills == null || Skills.Count == 0) { return totalInbornSkill; }
            // Inborn skills without master data are skipped; the rest add their gradePoint.
            totalInbornSkill = Skills.Where(a => a.isInborn && a.SkillMaster != null).Select(a => a.SkillMaster).Sum(a => a.gradePoint);
            return totalInbornSkill;
        }

        public float GetPositionCoefficient(Position.Index position)
        {
            // A generic Pitcher slot is scored as Starting. Starting, Receiver and Closer read
            // pitcher suitability; every other position reads the fielder suitability table.
            if (position == Position.Index.Pitcher)
            {
                position = Position.Index.Starting;
            }
            if (position == Position.Index.Starting || position == Position.Index.Receiver || position == Position.Index.Closer)
            {
                return ConvertPositionToCoefficient((PositionSuitabilityEnum)PitcherStatus.suitability.GetSuitabilityByPositionIndex(position));
            }
            else
            {
                return ConvertPositionToCoefficient((PositionSuitabilityEnum)FielderStatus.suitability[position]);
            }
        }

        public float ConvertPositionToCoefficient(PositionSuitabilityEnum suitabilityEnum)
        {
            // DoubleCircle 1, SingleCircle 0.9, Triangle 0.85; any other value, including unknown
            // ones, falls to 0.5.
            if (suitabilityEnum == PositionSuitabilityEnum.DoubleCircle)
            {
                return 1f;
            }
            else if (suitabilityEnum == PositionSuitabilityEnum.SingleCircle)
            {
                return 0.9f;
            }
            else if (suitabilityEnum == PositionSuitabilityEnum.Triangle)
            {
                return 0.85f;
            }
            else
            {
                return 0.5f;
            }
        }

        public float ConvertConditionToCoefficient(int conditionInt)
        {
            // Conditions 5 to 3 give fixed factors. Low conditions are softened by durability at
            // 0.02 per point: condition 2 with durability 5 gives 0.8+0.1=0.9. Values outside 1 to
            // 5 give 1. The potential field is read directly, not through the lazy Potential
            // property.
            if (conditionInt == 5)
            {
                return 1.2f;
            }
            else if (conditionInt == 4)
            {
                return 1.1f;
            }
            else if (conditionInt == 3)
            {
                return 1f;
            }
            else if (conditionInt == 2)
            {
                return 0.8f + potential.Durability.Value * 0.02f;
            }
            else if (conditionInt == 1)
            {
                return 0.6f + potential.Durability.Value * 0.02f;
            }
            return 1f;
        }

        public BreakingBall GetBestPitch()
        {
            // Returns the first breaking ball marked skilled, or null when the list is empty or
            // none is marked.
            if (breakingBalls == null || breakingBalls.Count == 0) { return null; }
            return breakingBalls.Find(a => a.skilled == true);
        }

        /// <summary>
        /// 習得スキルのグレードポイント合計
        /// </summary>
        public uint GetSkillGradeScore()
        {
            uint skillscore = 0;
            if (Skills == null || Skills.Count == 0) { return skillscore; }
            // Only learned skills with master data count; the sum is cast to uint for the grade
            // comparison below.
            skillscore = (uint)Skills.Where(a => !a.isInborn && a.SkillMaster != null).Select(a => a.SkillMaster).Sum(a => a.gradePoint);
            return skillscore;
        }

        /// <summary>
        /// 習得スキルのグレードポイント合計からスキルグレードを取得
        /// </summary>
        public int GetSkillGrade()
        {
            int result = 0;

            // A null skill list gives -1, which callers can tell apart from 0, the result when the
            // grade table is missing or no grade qualifies.
            if (skills == null) { return -1; }

            var skillGradeController = Minerel.Manager.Master.SkillGrade;
            if(skillGradeController == null || skillGradeController.ObjectList == null) 
            {
                Debug.LogError("[Character.GetSkillGrade] skillgrade table not found");
                return result;
            }

            var skillscore = GetSkillGradeScore();
            foreach(var skillGrade in skillGradeController) 
            {
                // This needs the grade table in ascending minimumScore order. The last grade whose
                // minimumScore is at or below the score wins, so a score equal to a threshold
                // reaches that grade. If no grade qualifies, the result is 0.
                if(skillGrade.minimumScore > skillscore)
                {
                    break;
                }
                result = skillGrade.grade;
            }
            return result;
        }

        public SuccessPlanningCard GetSuccessDeckCard(){
            // Null when no deck mapping exists for this character or its planning card is missing
            // from master; otherwise a new card in the Order category.
            var successCharacterCard = Minerel.Manager.Master.SuccessCharacterCard.GetDeckCardByCharacterId(this.characterId);
            if (successCharacterCard == null) { return null; }
            var masterSuccessPlanningCard = Minerel.Manager.Master.SuccessPlanningCard.Get(successCharacterCard.planningCardId);
            return masterSuccessPlanningCard != null ? new SuccessPlanningCard(masterSuccessPlanningCard, SuccessPlanningCard.CardRootCategory.Order) : null;
        }

        public List<SuccessPlanningCard> GetSuccessShopCards(){
            var successCharacterCards = Minerel.Manager.Master.SuccessCharacterCard.GetShopCardsByCharacterId(this.characterId);
            if (successCharacterCards == null) { return null; }
            // Duplicates are removed by the entries' default equality before conversion, and every
            // resulting card is flagged as an additional card.
            var result = successCharacterCards.Distinct().Select(c => {
                var successPlanningCard = new SuccessPlanningCard(Minerel.Manager.Master.SuccessPlanningCard.Get(c.planningCardId), SuccessPlanningCard.CardRootCategory.Order);
                successPlanningCard.AdditionalCard = true;
                return successPlanningCard;
            }).ToList();

            return result;
        }

        public void UpdateByAdditionalExperience(int additionalExp)
        {
            // Level is recomputed and clamped before the statuses are rebuilt, so the ToModel
            // calls receive the character already at its new level; the pitcher status is only
            // rebuilt for pitchers.
            exp = exp + additionalExp;
            level = GetLevelFromTotalExp(exp);
            fielderStatus = CharacterMaster.CharacterFielderStatusMaster.ToModel(this);
            if (IsPitcher())
            {
                pitcherStatus = CharacterMaster.CharacterPitcherStatusMaster.ToModel(this);
            }
        }

        /// <summary>
        /// 目覚めているか
        /// </summary>
        public bool IsAwaked()
        {
            // Any awakening count above zero counts as awakened.
            return awakedCount > 0;
        }
    }

    /// <summary>
    /// Plain serialized breaking-ball entry; GetBestPitch reads its skilled flag.
    /// </summary>
    public class BreakingBall
    {
        public int breakingBallId;
        public int level;
        public bool skilled;
    }
}
