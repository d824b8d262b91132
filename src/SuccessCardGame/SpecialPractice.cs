/*
 * Tracks one partner through intimacy and special-practice levels. AddIntimacy fills intimacy up
 * to the level's requirement. StartSpecialPractice resets the counters, then
 * AddSpecialPracticeScore and SpecialTurnElapsed run the practice turn by turn until IsClear or
 * the turns run out. LevelUp or ClearFailure then resets intimacy for the next round. Every
 * requirement, title and image is looked up from the model using the current Level.
 */
using System;
using Minerel.Model;

namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// 特訓相手。親密度が最大になると特訓に入り、特訓中に目標の得点を集めるとレベルが上がる
    /// </summary>
    public class SpecialPractice : ISpecialPractice
    {
        public SpecialPractice(PartnerCharacterEncounter model)
        {
            Model = model;
            Level = 1;
            // The partner's stay starts at the model's duration, and TurnElapsed counts it down.
            RemainingTurnCount = model.duration;
        }

        public PartnerCharacterEncounter Model { get; private set; }
        public int Level { get; private set; }
        public int CardGroup { get { return Model.planningCardGroup; } }
        public string Name { get { return Model.Name; } }
        /// <summary>
        /// These level-based lookups change as soon as LevelUp raises Level.
        /// </summary>
        public string Title { get { return Model.GetTitle(Level); } }
        public string Discription { get { return Model.GetDescription(Level); } }
        public int ImageId { get { return Model.ImageId(Level); } }
        public int WinEpisodeId { get { return Model.WinEpisodeId(Level); } }

        public int RemainingTurnCount { get; private set; }
        public int Intimacy { get; private set; }
        public int RequireIntimacy { get { return Model.RequireIntimacy(Level); } }
        /// <summary>
        /// AddIntimacy caps intimacy at RequireIntimacy, so this becomes true when it reaches the
        /// requirement exactly.
        /// </summary>
        public bool IntimacyMax { get { return Intimacy >= RequireIntimacy; } }
        public bool AllClear { get; private set; }

        public int SpecialTurnCount { get; private set; }
        public int PowerClearCount { get; private set; }
        public int SpeedClearCount { get; private set; }
        public int TechniqueClearCount { get; private set; }
        public int RequirePowerPoint { get { return Model.PointPower(Level); } }
        public int RequireSpeedPoint { get { return Model.PointSpeed(Level); } }
        public int RequireTechniquePoint { get { return Model.PointTechnique(Level); } }

        /// <summary>
        /// 特訓で集めた得点
        /// </summary>
        public SuccessCardScore ClearCount
        {
            // Each read builds a new score from the current counters.
            get { return new SuccessCardScore(PowerClearCount, SpeedClearCount, TechniqueClearCount); }
        }

        /// <summary>
        /// 親密度を加算する(負の値で減少)。0から必要親密度までに収める
        /// </summary>
        public void AddIntimacy(int value)
        {
            // With a requirement of 10, intimacy 8 plus 5 gives 10, and intimacy 3 minus 20 gives
            // 0.
            Intimacy = Math.Min(Math.Max(Intimacy + value, 0), RequireIntimacy);
        }

        public void TurnElapsed()
        {
            // The count stops at 0 and never goes negative.
            if (RemainingTurnCount > 0)
            {
                RemainingTurnCount--;
            }
        }

        public void RecoverRemainingTurnCount(int turn)
        {
            // There is no upper limit, so the count can go past the original duration.
            RemainingTurnCount += turn;
        }

        public void StartSpecialPractice()
        {
            // The current turn is excluded; if the model gives 3 turns, 2 remain to be counted
            // down by SpecialTurnElapsed.
            SpecialTurnCount = Model.SpecialTurnCount(Level) - 1;
            PowerClearCount = 0;
            SpeedClearCount = 0;
            TechniqueClearCount = 0;
        }

        /// <summary>
        /// 特訓中の得点を加算する。各値は目標で止まる
        /// </summary>
        public void AddSpecialPracticeScore(SuccessCardScore score, float diameter)
        {
            // The score is multiplied and rounded per stat, e.g. a power of 4 times 1.5 becomes 6.
            var add = score * diameter;
            // With a target of 10, a count of 8 plus 6 stops at 10. Negative scores can lower a
            // count but never below 0.
            PowerClearCount = Math.Min(Math.Max(PowerClearCount + add.Power, 0), RequirePowerPoint);
            SpeedClearCount = Math.Min(Math.Max(SpeedClearCount + add.Speed, 0), RequireSpeedPoint);
            TechniqueClearCount = Math.Min(Math.Max(TechniqueClearCount + add.Technique, 0), RequireTechniquePoint);
        }

        public bool IsClear()
        {
            // A target of 0 counts as met from the start.
            return PowerClearCount >= RequirePowerPoint
                && SpeedClearCount >= RequireSpeedPoint
                && TechniqueClearCount >= RequireTechniquePoint;
        }

        /// <summary>
        /// 特訓のターンを進める。残りがなければfalse(特訓失敗)
        /// </summary>
        public bool SpecialTurnElapsed()
        {
            // Starting from 2, successive calls return true, true, then false, and the count stays
            // at 0.
            if (SpecialTurnCount <= 0)
            {
                return false;
            }
            SpecialTurnCount--;
            return true;
        }

        /// <summary>
        /// 特訓達成の報酬
        /// </summary>
        public SuccessCardScore ClearScore()
        {
            // Counts never exceed their targets, so once IsClear holds the reward equals the
            // current level's targets.
            return ClearCount;
        }

        /// <summary>
        /// 特訓達成。最終レベルならレベルはそのままで全達成になる
        /// </summary>
        public void LevelUp()
        {
            // Intimacy is reset even on the final level, so all-clear also ends with intimacy at
            // 0.
            Intimacy = 0;
            if (Level >= Model.MaxLevel)
            {
                // Level stays at MaxLevel, so the level-based lookups keep returning the last
                // level's values.
                AllClear = true;
                return;
            }
            Level++;
        }

        /// <summary>
        /// 特訓失敗。親密度は0からやり直し
        /// </summary>
        public void ClearFailure()
        {
            // Only intimacy resets; Level, the turn counts and the clear counts are kept.
            Intimacy = 0;
        }

        public ISpecialPractice Copy()
        {
            // MemberwiseClone shares the model but copies every other value, so later changes to
            // this object do not show in the copy.
            return (ISpecialPractice)MemberwiseClone();
        }
    }
}
