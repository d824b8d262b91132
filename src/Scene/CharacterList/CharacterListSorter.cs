/*
 * Sorts a character list by a common key and an option key taken from the sort conditions, and
 * maps each sort enum value to an int key function read from a character's stats or master data.
 * GetCommonOrder and GetOptionOrder turn enum choices into the key functions stored on Conditions,
 * which Sort then hands to the sort extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using Minerel.Scene.CharacterList;

namespace Minerel.Scene.CharacterList
{
	public class CharacterListSorter
	{
		public CharacterListSorter()
		{
		}
		/// <summary>
		/// targetList is copied to an array first, so the caller's list is not reordered. With no
		/// option sort, SortBy gets ascending as !Desc plus a fixed true flag; otherwise Desc alone
		/// picks SortDesc or SortAsc.
		/// </summary>
		public static List<Character> Sort(List<Character> targetList, Conditions condition)
		{
			Character[] list = targetList.ToArray();
			if (condition.SortOption == SortByOption.None)
			{
				list.SortBy(condition.CommonOrder, condition.OptionOrder, !condition.Desc, true);
			}
			else if (condition.Desc)
			{
				list.SortDesc(condition.CommonOrder, condition.OptionOrder);
			}
			else
			{
				list.SortAsc(condition.CommonOrder, condition.OptionOrder);
			}
			List<Character> includes = list.ToList<Character>();
			return includes;
		}

		/// <summary>
		/// SkillGrade maps to the skill grade score and DefenceSuitability to the master's
		/// thumbnail primary position, so the enum names and getter names differ.
		/// </summary>
		public static Func<Character, int> GetCommonOrder(SortByCommon type)
		{
			SortByCommon sortType = type;
			switch (sortType)
			{
				case SortByCommon.Rarity:
				{
					return GetOrderByRarity();
				}
				case SortByCommon.Level:
				{
					return GetOrderByLevel();
				}
				case SortByCommon.Element:
				{
					return GetOrderByElement();
				}
				case SortByCommon.SkillGrade:
				{
					return GetOrderByStoryEvaluation();
				}
				case SortByCommon.LimitExcess:
				{
					return GetOrderByLimitExcess();
				}
				case SortByCommon.DefenceSuitability:
				{
					return GetOrderByPrimaryPosition();
				}
				case SortByCommon.Character:
				{
					return GetOrderByCharacter();
				}
				case SortByCommon.NewArrival:
				{
					return GetOrderByArrival();
				}
				case SortByCommon.WillPower:
				{
					return GetOrderByWillPower();
				}
				case SortByCommon.Durability:
				{
					return GetOrderByDurability();
				}
			}
			// A type outside SortByCommon falls back to rarity order.
			return GetOrderByRarity();
		}

		/// <summary>
		/// Any value not listed, None included, falls back to characterId order, the same key
		/// SortByCommon.Character uses.
		/// </summary>
		public static Func<Character, int> GetOptionOrder(SortByOption type)
		{
			SortByOption optionType = type;
			switch (optionType)
			{
				case SortByOption.Meet:
				{
					return GetOrderByMeet();
				}
				case SortByOption.Power:
				{
					return GetOrderByPower();
				}
				case SortByOption.Agility:
				{
					return GetOrderByAgility();
				}
				case SortByOption.Defence:
				{
					return GetOrderByDefence();
				}
				case SortByOption.BallSpeed:
				{
					return GetOrderByBallSpeed();
				}
				case SortByOption.Control:
				{
					return GetOrderByControl();
				}
				case SortByOption.Stamina:
				{
					return GetOrderByStamina();
				}
			}
			return GetOrderByNone();
		}

		public static Func<Character, int> GetOrderByLevel()
		{
			return (Character arg) => arg.level;
		}

		/// <summary>
		/// Reads CharacterMaster without a null check, so every sorted character needs master data;
		/// the primary position key below has the same requirement.
		/// </summary>
		public static Func<Character, int> GetOrderByElement()
		{
			return (Character arg) => (int)arg.CharacterMaster.Element;
		}

		public static Func<Character, int> GetOrderByRarity()
		{
			return (Character arg) => (int)arg.Rarity;
		}

		public static Func<Character, int> GetOrderByArrival()
		{
			return (Character arg) => (int)arg.id;
		}

		/// <summary>
		/// Willpower here and Durability below both read the Value of the talent-applied potential.
		/// </summary>
		public static Func<Character, int> GetOrderByWillPower()
		{
			return (Character arg) => arg.GetTalentAppliedPotential().Willpower.Value;
		}

		public static Func<Character, int> GetOrderByDurability()
		{
			return (Character arg) => arg.GetTalentAppliedPotential().Durability.Value;
		}

		public static Func<Character, int> GetOrderByCharacter()
		{
			return (Character arg) => arg.characterId;
		}

		public static Func<Character, int> GetOrderByStoryEvaluation()
		{
			return (Character arg) => (int)arg.GetSkillGradeScore();
		}

		/// <summary>
		/// The key is the number of entries in Excesses, counted through LINQ.
		/// </summary>
		public static Func<Character, int> GetOrderByLimitExcess()
		{
			return (Character arg) => arg.Excesses.Count();
		}

		public static Func<Character, int> GetOrderByPrimaryPosition()
		{
			return (Character arg) => arg.CharacterMaster.thumbnailPrimaryPosition;
		}

		/// <summary>
		/// Fielder keys read the talent-applied fielder status for every character, pitcher or not.
		/// </summary>
		public static Func<Character, int> GetOrderByMeet()
		{
			return (Character arg) => arg.GetTalentAppliedFielderStatus().meet;
		}

		public static Func<Character, int> GetOrderByPower()
		{
			return (Character arg) => arg.GetTalentAppliedFielderStatus().power;
		}

		public static Func<Character, int> GetOrderByAgility()
		{
			return (Character arg) => arg.GetTalentAppliedFielderStatus().agility;
		}

		public static Func<Character, int> GetOrderByDefence()
		{
			return (Character arg) => arg.GetTalentAppliedFielderStatus().defence;
		}

		/// <summary>
		/// Non-pitchers get 0 here and in the control and stamina keys, so all non-pitchers share
		/// one key value.
		/// </summary>
		public static Func<Character, int> GetOrderByBallSpeed()
		{
			return (Character arg) => arg.IsPitcher() ? arg.GetTalentAppliedPitcherStatus().ballSpeed : 0;
		}

		public static Func<Character, int> GetOrderByControl()
		{
			return (Character arg) => arg.IsPitcher() ? arg.GetTalentAppliedPitcherStatus().accuracy : 0;
		}

		public static Func<Character, int> GetOrderByStamina()
		{
			return (Character arg) => arg.IsPitcher() ? arg.GetTalentAppliedPitcherStatus().stamina : 0;
		}

		/// <summary>
		/// Same key as GetOrderByCharacter; used when no option sort is chosen.
		/// </summary>
		public static Func<Character, int> GetOrderByNone()
		{
			return (Character arg) => arg.characterId;
		}
	}
}
