/*
 * Builds a character's fielding stats from master data. Each of the four stats is interpolated
 * linearly from its level-1 value to its max-level value using the character's current and max
 * level. Excess bonuses are then added, and per-position suitability is copied in from a separate
 * master table. ToModel drives the whole flow and calls the four interpolation methods.
 */
using System;
using Minerel.Model;

namespace Minerel.Model.Master
{
	[Serializable]
	public class CharacterFielderStatus : IMasterRecordKey
	{
		public int id;
		public int meetInit;
		public int meetMax;
		public int powerInit;
		public int powerMax;
		public int agilityInit;
		public int agilityMax;
		public int defenceInit;
		public int defenceMax;
		
		#region IMasterRecordKey
		public int RecordKey { get { return id; } }
		#endregion


		public int Meet(int currentLevel, int maxLevel)
		{
			// The result moves by (max - init) / (maxLevel - 1) per level above 1 and is truncated
			// by the int cast. For example, with init 10, max 50, maxLevel 11 and level 6, the
			// step is 40/10 = 4 and the result is 10 + 4*5 = 30.
			return (int)((float)this.meetInit + (float)(this.meetMax - this.meetInit) / (maxLevel - 1) * (currentLevel - 1));
		}

		public int Power(int currentLevel, int maxLevel)
		{
			return (int)((float)this.powerInit + (float)(this.powerMax - this.powerInit) / (maxLevel - 1) * (currentLevel - 1));
		}

		public int Agility(int currentLevel, int maxLevel)
		{
			return (int)((float)this.agilityInit + (float)(this.agilityMax - this.agilityInit) / (maxLevel - 1) * (currentLevel - 1));
		}

		public int Defence(int currentLevel, int maxLevel)
		{
			return (int)((float)this.defenceInit + (float)(this.defenceMax - this.defenceInit) / (maxLevel - 1) * (currentLevel - 1));
		}

		public FielderStatus ToModel(Minerel.Model.Character chara)
		{
			FielderStatus fielderStatus = new FielderStatus();
			fielderStatus.meet = this.Meet(chara.level, chara.GetMaxLevel());
			fielderStatus.power = this.Power(chara.level, chara.GetMaxLevel());
			fielderStatus.agility = this.Agility(chara.level, chara.GetMaxLevel());
			fielderStatus.defence = this.Defence(chara.level, chara.GetMaxLevel());
			CharacterExcess characterExcess;
			// Excess bonuses apply only to characters whose master is not a material and only when
			// both the excess counts and the master's per-point values exist. Each count is
			// multiplied by its per-point value.
			if (!chara.CharacterMaster.IsMaterial())
			{
				characterExcess = chara.CharacterMaster.CharacterExcess;
				if (chara.excesses != null && characterExcess != null)
				{
					fielderStatus.meet += chara.excesses.meet * characterExcess.meet;
					fielderStatus.power += chara.excesses.power * characterExcess.power;
					fielderStatus.agility += chara.excesses.agility * characterExcess.agility;
					fielderStatus.defence += chara.excesses.defence * characterExcess.defence;
				}
			}
			
			FielderSuitability suitability = new FielderSuitability();
			// Suitability comes from the master table keyed by the character's
			// fielderSuitabilityId and is copied field by field into a new FielderSuitability.
			CharacterFielderSuitability fielderSuitability = Minerel.Manager.Master.CharacterFielderSuitability.Get(chara.CharacterMaster.fielderSuitabilityId);
			suitability.catcher = fielderSuitability.catcher;
			suitability.center = fielderSuitability.center;
			suitability.first = fielderSuitability.first;
			suitability.second = fielderSuitability.second;
			suitability.shortstop = fielderSuitability.shortstop;
			suitability.third = fielderSuitability.third;
			suitability.left = fielderSuitability.left;
			suitability.right = fielderSuitability.right;
			fielderStatus.suitability = suitability;
			
			return fielderStatus;
		}
	}
}
