/*
 * Builds character predicates from filter settings and splits a character list into the ones
 * passing all three condition filters and the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using Minerel.Model.Enum;
using Minerel.Scene.CharacterList;

namespace Minerel.Scene.CharacterList
{
	public class CharacterListFilter
	{
		public CharacterListFilter()
		{
		}
		/// <summary>
		/// Includes keep targetList order and must pass the rarity, element and position-group
		/// filters together; excludes come from LINQ Except, which also drops duplicates and any
		/// item equal to an included one.
		/// </summary>
		public static void Filter(List<Character> targetList, Conditions condition, out List<Character> includes, out List<Character> excludes)
		{
			includes = targetList.Where(condition.RarityFilter).Where(condition.ElementFilter).Where(condition.PositionGroupFilter)
				.ToList();
			excludes = targetList.Except(includes).ToList();
		}

		public static Func<Character, bool> GetRarityPredicate(RarityEnum rarity)
		{
			return (Character character) => character.Rarity == rarity;
		}

		/// <summary>
		/// A rarity missing from the dictionary counts as false, so it is filtered out; an empty
		/// dictionary rejects every character.
		/// </summary>
		public static Func<Character, bool> GetRarityPredicate(Dictionary<int, bool> rarityList)
		{
			return (Character character) => rarityList.GetOr((int)character.Rarity, false);
		}

		public static Func<Character, bool> GetElementPredicate(Element element)
		{
			return (Character character) =>
			{
				Minerel.Model.Master.Character characterMaster = character.CharacterMaster;
				return characterMaster != null && characterMaster.Element == element;
			};
		}

		/// <summary>
		/// Characters with no master data never pass, whatever the dictionary holds.
		/// </summary>
		public static Func<Character, bool> GetElementPredicate(Dictionary<int, bool> elementList)
		{
			return (Character character) =>
			{
				Minerel.Model.Master.Character characterMaster = character.CharacterMaster;
				return characterMaster != null && elementList.GetOr((int)characterMaster.Element, false);
			};
		}

		public static Func<Character, bool> GetPositionGroupPredicate(Dictionary<int, bool> positionGroupList)
		{
			return (Character character) => positionGroupList.GetOr((int)character.GetSuitablestPositionGroup(), false);
		}
	}
}
