/*
 * Master record with an initial and a maximum value for each of three pitching stats, turned into
 * a PitcherStatus for one character. Each stat method interpolates linearly from Init at level 1
 * toward Max at maxLevel and truncates to int. ToModel runs all three at the character's level,
 * adds excess bonuses for non-material characters, then attaches the suitability row the character
 * master points at.
 */
using System;
using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterPitcherStatus : IMasterRecordKey
    {
        public int id;
        public int ballSpeedInit;
        public int ballSpeedMax;
        public int accuracyInit;
        public int accuracyMax;
        public int staminaInit;
        public int staminaMax;

        public int RecordKey => id;

        /// <summary>
        /// 球速
        /// </summary>
        public int BallSpeed(int currentLevel, int maxLevel)
        {
            // The step per level is (Max - Init) / (maxLevel - 1), computed in float, then the sum
            // is truncated toward zero; e.g. init 100, max 150, maxLevel 50, level 25 gives 100 +
            // 50/49 * 24 ≈ 124.49, returned as 124.
            return (int)(this.ballSpeedInit + (float)(this.ballSpeedMax - this.ballSpeedInit) / (float)(maxLevel - 1) * (currentLevel - 1));
        }
        /// <summary>
        /// 安定感
        /// </summary>
        public int Accuracy(int currentLevel, int maxLevel)
        {
            // Same interpolation as BallSpeed, over the accuracy range.
            return (int)(this.accuracyInit + (float)(this.accuracyMax - this.accuracyInit) / (float)(maxLevel - 1) * (currentLevel - 1));
        }
        /// <summary>
        /// スタミナ
        /// </summary>
        public int Stamina(int currentLevel, int maxLevel)
        {
            // Same interpolation as BallSpeed, over the stamina range.
            return (int)(this.staminaInit + (float)(this.staminaMax - this.staminaInit) / (float)(maxLevel - 1) * (currentLevel - 1));
        }

        public PitcherStatus ToModel(Minerel.Model.Character chara)
        {
            var ret = new PitcherStatus();
            ret.ballSpeed = BallSpeed(chara.level, chara.GetMaxLevel());
            ret.accuracy = Accuracy(chara.level, chara.GetMaxLevel());
            ret.stamina = Stamina(chara.level, chara.GetMaxLevel());

            // Material characters keep the plain level values; others add, per stat, the excess
            // count times the per-count amount from CharacterExcess, but only when both objects
            // are present.
            if (!chara.CharacterMaster.IsMaterial())
            {
                var master = chara.CharacterMaster.CharacterExcess;
                if (chara.Excesses != null && master != null)
                {
                    ret.ballSpeed += chara.Excesses.ballSpeed * master.ballSpeed;
                    ret.accuracy += chara.Excesses.accuracy * master.accuracy;
                    ret.stamina += chara.Excesses.stamina * master.stamina;
                }
            }

            var suitabilityPitcher = new PitcherSuitability();
            // The suitability row is looked up by the character master's pitcherSuitabilityId and
            // copied field by field, so it does not depend on level.
            var characterPitcherSuitability = Minerel.Manager.Master.CharacterPitcherSuitability.Get(chara.CharacterMaster.pitcherSuitabilityId);
            suitabilityPitcher.relief = characterPitcherSuitability.relief;
            suitabilityPitcher.starter = characterPitcherSuitability.starter;
            suitabilityPitcher.stopper = characterPitcherSuitability.stopper;

            ret.suitability = suitabilityPitcher;

            return ret;
        }
    }
}
