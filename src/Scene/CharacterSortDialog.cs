/*
 * Runs a dialog where the player toggles rarity and element filters and picks common and option
 * sort keys, all editing one Conditions object. Filter clicks change the condition's dictionaries
 * and push new predicates through FilterChangedEvent; sort clicks only set the enum fields, and
 * per-frame streams notice the change, refresh the buttons and push key functions through
 * OrderChangedEvent. Both events are seeded in Start with handlers that write those predicates and
 * key functions back into the condition. Apply saves prefs and closes with the condition; cancel
 * and back close with null.
 */
using System;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Scene.CharacterList;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class CharacterSortDialog : DialogBase<CharacterSortDialog, Unit, Conditions>
	{
		[SerializeField]
		private Button cancelButton;
		[SerializeField]
		private Button applyButton;
		[SerializeField]
		private Button resetButton;
		[SerializeField]
		private List<OmniButton> rarityFilterButtons = new List<OmniButton>();
		[SerializeField]
		private List<OmniButton> elementFilterButtons = new List<OmniButton>();
		[SerializeField]
		private List<OmniButton> commonSortButtons = new List<OmniButton>();
		[SerializeField]
		private List<OmniButton> optionSortButtons = new List<OmniButton>();
		/// <summary>
		/// Start adds its own handler after any already attached, so outside handlers set before
		/// Start run first.
		/// </summary>
		public Action<Func<Character, bool>, Func<Character, bool>> FilterChangedEvent { get; set; }
		public Action<Func<Character, int>, Func<Character, int>, bool> OrderChangedEvent { get; set; }

		/// <summary>
		/// Shared by every button handler; SetConditions stores the caller's object itself, so
		/// edits reach it even when the dialog is cancelled.
		/// </summary>
		private Conditions currentCondition;

		/// <summary>
		/// Show only ensures a condition exists; if SetConditions was not called first, a default
		/// MYPAGE condition is created.
		/// </summary>
		public override void Show()
		{
			LoadPrefs();
		}

		private void SavePrefs()
		{
			currentCondition.SavePrefs();
		}

		private void LoadPrefs()
		{
			if (currentCondition == null)
			{
				currentCondition = new Conditions(Conditions.ConditionType.MYPAGE);
			}
		}

		public void SetConditions(Conditions setConditions)
		{
			currentCondition = setConditions;
		}

		private void Start()
		{
			LoadPrefs();
			FilterChangedEvent = (Action<Func<Character, bool>, Func<Character, bool>>)Delegate.Combine(FilterChangedEvent, (Action<Func<Character, bool>, Func<Character, bool>>)delegate(Func<Character, bool> rarityFilter, Func<Character, bool> elementFilter)
			{
				currentCondition.RarityFilter = rarityFilter;
				currentCondition.ElementFilter = elementFilter;
			});
			OrderChangedEvent = (Action<Func<Character, int>, Func<Character, int>, bool>)Delegate.Combine(OrderChangedEvent, (Action<Func<Character, int>, Func<Character, int>, bool>)delegate(Func<Character, int> newCommon, Func<Character, int> newOption, bool desc)
			{
				currentCondition.CommonOrder = newCommon;
				currentCondition.OptionOrder = newOption;
				currentCondition.Desc = desc;
			});
			rarityFilterButtons.ForEach(delegate(OmniButton btn)
			{
				RarityFilterButtonType component = btn.gameObject.GetComponent<RarityFilterButtonType>();
				if (component != null)
				{
					// The dictionary indexer throws if a button's rarity is not a key, so
					// RarityDict must hold every type the buttons carry; the same holds for
					// ElementDict below.
					btn.SwitchToggle(currentCondition.RarityDict[(int)component.Type]);
					btn.OnClickUp(delegate
					{
						currentCondition.RarityDict[(int)component.Type] = !currentCondition.RarityDict[(int)component.Type];
						btn.SwitchToggle(currentCondition.RarityDict[(int)component.Type]);
						if (FilterChangedEvent != null)
						{
							// Predicates are rebuilt from both dictionaries each time, so the
							// event carries the full filter state, not just the clicked button's.
							FilterChangedEvent(CharacterListFilter.GetRarityPredicate(currentCondition.RarityDict), CharacterListFilter.GetElementPredicate(currentCondition.ElementDict));
						}
						Debug.Log(string.Concat("[CharacterSortView] RarityFileter ", component.Type), null);
					});
				}
			});
			elementFilterButtons.ForEach(delegate(OmniButton btn)
			{
				ElementFilterButtonType component = btn.gameObject.GetComponent<ElementFilterButtonType>();
				if (component != null)
				{
					btn.SwitchToggle(currentCondition.ElementDict[(int)component.Type]);
					btn.OnClickUp(delegate
					{
						currentCondition.ElementDict[(int)component.Type] = !currentCondition.ElementDict[(int)component.Type];
						btn.SwitchToggle(currentCondition.ElementDict[(int)component.Type]);
						if (FilterChangedEvent != null)
						{
							FilterChangedEvent(CharacterListFilter.GetRarityPredicate(currentCondition.RarityDict), CharacterListFilter.GetElementPredicate(currentCondition.ElementDict));
						}
						Debug.Log(string.Concat("[CharacterSortView] ElementFileter ", component.Type), null);
					});
				}
			});
			commonSortButtons.ForEach(delegate(OmniButton btn)
			{
				CommonSortButtonType component = btn.gameObject.GetComponent<CommonSortButtonType>();
				if (component != null)
				{
					// The toggle gets true for every button except the selected one.
					btn.SwitchToggle(component.Type != currentCondition.SortCommon);
					btn.OnClickUp(delegate
					{
						// The click only sets the field; the per-frame stream below does the
						// button refresh and raises the event.
						currentCondition.SortCommon = component.Type;
						Debug.Log(string.Concat("[CharacterSortView] CommonSort ", component.Type), null);
					});
				}
			});
			(from _ in this.UpdateAsObservable()
			select currentCondition.SortCommon).DistinctUntilChanged<SortByCommon>().Subscribe(delegate(SortByCommon _)
			{
				// DistinctUntilChanged also passes the first value, so on the first frame
				// OrderChangedEvent fires once with the starting keys; after that only when
				// SortCommon changes.
				Debug.Log(string.Concat("[CharacterSortView] CommonSort Selected => ", _), null);
				commonSortButtons.ForEach(delegate(OmniButton btn)
				{
					CommonSortButtonType component = btn.gameObject.GetComponent<CommonSortButtonType>();
					if (component != null)
					{
						btn.SwitchToggle(component.Type != _);
					}
				});
				if (OrderChangedEvent != null)
				{
					// Desc is passed through as it stands; nothing in this dialog alters it.
					OrderChangedEvent(CharacterListSorter.GetCommonOrder(_), CharacterListSorter.GetOptionOrder(currentCondition.SortOption), currentCondition.Desc);
				}
			});
			optionSortButtons.ForEach(delegate(OmniButton btn)
			{
				OptionSortButtonType component = btn.GetComponent<OptionSortButtonType>();
				if (component != null)
				{
					btn.SwitchToggle(component.Type != currentCondition.SortOption);
					btn.OnClickUp(delegate
					{
						currentCondition.SortOption = component.Type;
						Debug.Log(string.Concat("[CharacterSortView] OptionSort ", component.Type), null);
					});
				}
			});
			(from a in this.UpdateAsObservable()
			select currentCondition.SortOption).DistinctUntilChanged<SortByOption>().Subscribe(delegate(SortByOption _)
			{
				Debug.Log(string.Concat("[CharacterSortView] OptionSort Selected => ", _), null);
				optionSortButtons.ForEach(delegate(OmniButton btn)
				{
					OptionSortButtonType component = btn.gameObject.GetComponent<OptionSortButtonType>();
					if (component != null)
					{
						btn.SwitchToggle(component.Type != _);
					}
				});
				if (OrderChangedEvent != null)
				{
					// The option stream rebuilds both keys too, pairing the new option key with
					// the current common sort.
					OrderChangedEvent(CharacterListSorter.GetCommonOrder(currentCondition.SortCommon), CharacterListSorter.GetOptionOrder(_), currentCondition.Desc);
				}
			});
			ButtonExtensions.OnOneClick(cancelButton, delegate
			{
				Close(null);
				UnityEngine.Object.Destroy(this.gameObject);
			});
			ButtonExtensions.OnOneClick(applyButton, delegate
			{
				// Prefs are saved only here; cancel and back leave them unsaved.
				SavePrefs();
				Close(currentCondition);
				UnityEngine.Object.Destroy(this.gameObject);
			});
			ButtonExtensions.OnOneClick(resetButton, delegate
			{
				// Only filter buttons are re-synced here; if the reset changes sort fields, the
				// per-frame streams refresh those buttons and raise OrderChangedEvent.
				currentCondition.Reset(false);
				rarityFilterButtons.ForEach(delegate(OmniButton btn)
				{
					RarityFilterButtonType component = btn.gameObject.GetComponent<RarityFilterButtonType>();
					if (component != null)
					{
						btn.SwitchToggle(currentCondition.RarityDict[(int)component.Type]);
					}
				});
				elementFilterButtons.ForEach(delegate(OmniButton btn)
				{
					ElementFilterButtonType component = btn.gameObject.GetComponent<ElementFilterButtonType>();
					if (component != null)
					{
						btn.SwitchToggle(currentCondition.ElementDict[(int)component.Type]);
					}
				});
			});
		}

		public override void OnBackEvent()
		{
			// Same as cancel: closes with null and destroys the dialog without saving prefs.
			Close(null);
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
