/*
 * Holds the character list's filter and sort settings and stores them in PlayerPrefs under keys
 * prefixed with the ConditionType name, so MYPAGE and ORDER keep separate settings. The
 * constructor loads at once. Each dictionary maps an enum value to whether that value is shown,
 * and the Func properties are built from those dictionaries by CharacterListFilter and
 * CharacterListSorter. Changing a dictionary entry or SortCommon/SortOption does not rebuild the
 * matching Func; LoadPrefs and Reset rebuild them, other callers must do it themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using RarityEnum = Minerel.Model.RarityEnum;
using Element = Minerel.Model.Enum.Element;
using PositionGroup = Minerel.Model.Position.Group;

namespace Minerel.Scene.CharacterList
{
	public class Conditions
	{
		/// <summary>
		/// {0} is the condition type name and {1} the enum's int value, so a rarity of value 3
		/// under MYPAGE is stored as "MYPAGE_MYPAGE_RARITY_FILTER_3".
		/// </summary>
		private const string RARITY_FILTER = "{0}_MYPAGE_RARITY_FILTER_{1}";
		private const string ELEMENT_FILTER = "{0}_MYPAGE_ELEMENT_FILTER_{1}";
		private const string POSITION_GROUP_FILTER = "{0}_MYPAGE_POSITION_GROUP_FILTER_{1}";
		private const string SORT_COMMON = "{0}_SORT_COMMON";
		private const string SORT_OPTION = "{0}_SORT_OPTION";
		private const string SORT_ORDER_DESC = "{0}_SORT_ORDER_DESC";

		public enum ConditionType
		{
			MYPAGE,
			ORDER,
		}

		private string conditionTypeString;

		public Conditions(ConditionType type = ConditionType.MYPAGE)
		{
			this.conditionTypeString = type.ToString();
			LoadPrefs();
		}

		public Dictionary<int, bool> RarityDict { get; private set; }
		public Dictionary<int, bool> ElementDict { get; private set; }
		public Dictionary<int, bool> PositionGroupDict { get; private set; }

		public SortByCommon SortCommon { get; set; }

		public SortByOption SortOption { get; set; }

		public bool Desc { get; set; }

		public Func<Character, bool> RarityFilter { get; set; }

		public Func<Character, bool> ElementFilter { get; set; }

		public Func<Character, bool> PositionGroupFilter { get; set; }

    		public Func<Character, int> CommonOrder { get; set; }

    		public Func<Character, int> OptionOrder { get; set; }

		public void LoadPrefs()
		{
			RarityDict = new Dictionary<int, bool>();
			ElementDict = new Dictionary<int, bool>();
			PositionGroupDict = new Dictionary<int, bool>();

			Array rarities = Enum.GetValues(typeof(RarityEnum));
			for (int i = 0; i < rarities.Length; i++) {
				// A missing key defaults to 1, so on first run every rarity is enabled.
				RarityDict.Add((int)rarities.GetValue(i), UnityEngine.PlayerPrefs.GetInt(string.Format(RARITY_FILTER, conditionTypeString, (int)rarities.GetValue(i)), 1) == 1);
			}
			RarityFilter = CharacterListFilter.GetRarityPredicate(RarityDict);

			Array elements = Enum.GetValues(typeof(Element));
			for (int i = 0; i < elements.Length; i++) {
				ElementDict.Add((int)elements.GetValue(i), UnityEngine.PlayerPrefs.GetInt(string.Format(ELEMENT_FILTER, conditionTypeString, (int)elements.GetValue(i)), 1) == 1);
			}
			ElementFilter = CharacterListFilter.GetElementPredicate(ElementDict);

			Array positionGroups = Enum.GetValues(typeof(PositionGroup));
			for (int i = 0; i < positionGroups.Length; i++)
			{
				int positionGroupIndex = (int) positionGroups.GetValue(i);
				bool positionGroupSetting = UnityEngine.PlayerPrefs.GetInt(string.Format(POSITION_GROUP_FILTER, conditionTypeString, (int)positionGroups.GetValue(i)), 1) == 1;
				PositionGroupDict.Add(positionGroupIndex, positionGroupSetting);
			}
			PositionGroupFilter = CharacterListFilter.GetPositionGroupPredicate(PositionGroupDict);

			// Missing sort keys default to enum value 0, and a missing descending key defaults to
			// true.
			SortCommon = (SortByCommon)UnityEngine.PlayerPrefs.GetInt(string.Format(SORT_COMMON, conditionTypeString), 0);
			SortOption = (SortByOption)UnityEngine.PlayerPrefs.GetInt(string.Format(SORT_OPTION, conditionTypeString), 0);
			CommonOrder = CharacterListSorter.GetCommonOrder(SortCommon);
			OptionOrder = CharacterListSorter.GetOptionOrder(SortOption);

			Desc = UnityEngine.PlayerPrefs.GetInt(string.Format(SORT_ORDER_DESC, conditionTypeString), 1) == 1;
		}

		/// <summary>
		/// Writes every dictionary flag as 1 or 0 along with the sort settings, then flushes with
		/// PlayerPrefs.Save. The predicates are not stored; LoadPrefs rebuilds them from the flags.
		/// </summary>
		public void SavePrefs()
		{
			foreach (KeyValuePair<int, bool> kvp in RarityDict) {
				UnityEngine.PlayerPrefs.SetInt(string.Format(RARITY_FILTER, conditionTypeString, kvp.Key), kvp.Value ? 1 : 0);
			}

			foreach (KeyValuePair<int, bool> kvp in ElementDict) {
				UnityEngine.PlayerPrefs.SetInt(string.Format(ELEMENT_FILTER, conditionTypeString, kvp.Key), kvp.Value ? 1 : 0);
			}

			foreach (KeyValuePair<int, bool> kvp in PositionGroupDict) {
				UnityEngine.PlayerPrefs.SetInt(string.Format(POSITION_GROUP_FILTER, conditionTypeString, kvp.Key), kvp.Value ? 1 : 0);
			}

			UnityEngine.PlayerPrefs.SetInt(string.Format(SORT_COMMON, conditionTypeString), (int)SortCommon);
			UnityEngine.PlayerPrefs.SetInt(string.Format(SORT_OPTION, conditionTypeString), (int)SortOption);

			UnityEngine.PlayerPrefs.SetInt(string.Format(SORT_ORDER_DESC, conditionTypeString), Desc ? 1 : 0);

			UnityEngine.PlayerPrefs.Save();
		}

		/// <summary>
		/// Enables every rarity and element, and every position group unless isPositionReset is
		/// false. It then rebuilds the predicates and sets sorting to Rarity with no option. Desc
		/// is left as is, and nothing is saved until SavePrefs.
		/// </summary>
		public void Reset(bool isPositionReset = true)
		{
			// The keys are copied first because assigning through the indexer while enumerating
			// Keys can invalidate the enumerator and throw.
			List<int> rarityNums = new List<int>(RarityDict.Keys);
			foreach (int index in rarityNums) {
				RarityDict[index] = true;
			}

			List<int> elementNums = new List<int>(ElementDict.Keys);
			foreach (int index in elementNums) {
				ElementDict[index] = true;
			}

			if (isPositionReset) {
				List<int> positionGroupIndexes = new List<int>(PositionGroupDict.Keys);
				foreach (int positionGroupIndex in positionGroupIndexes) {
					PositionGroupDict[positionGroupIndex] = true;
				}
			}

			RarityFilter = CharacterListFilter.GetRarityPredicate(RarityDict);
			ElementFilter = CharacterListFilter.GetElementPredicate(ElementDict);
			PositionGroupFilter = CharacterListFilter.GetPositionGroupPredicate(PositionGroupDict);

			SortCommon = SortByCommon.Rarity;
			SortOption = SortByOption.None;
			CommonOrder = CharacterListSorter.GetCommonOrder(SortCommon);
			OptionOrder = CharacterListSorter.GetOptionOrder(SortOption);
		}

		/// <summary>
		/// True when no position group is disabled, which includes an empty dictionary.
		/// </summary>
		public bool isPositionGroupFilterSelectedAll()
		{
			foreach (var filter in PositionGroupDict.Values)
			{
				if (!filter)
				{
					return false;
				}
			}
			return true;
		}

		// フィルターがかかっていたらtrue
		public bool isFilterOn()
		{
			// Only rarity and element flags count here; a disabled position group does not make
			// this true.
			if (RarityDict.Where(a => a.Value == false).Count() != 0)
			{
				return true;
			}
			if (ElementDict.Where(a => a.Value == false).Count() != 0)
			{
				return true;
			}
			return false;
		}
	}
}
