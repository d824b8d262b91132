/*
 * A character-list footer for choosing the one character that fills a single awakening
 * requirement. Tapping an item toggles it as the only highlighted choice, but only when its master
 * character id equals the requirement's character id from master data. The submit button checks
 * the same match again. It then writes the choice into the Selected map carried in arg, keyed by
 * arg.requirementId, and switches to the awakening scene with that map. arg must be assigned
 * before the button is clicked or an item is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model.Master;
using Minerel.Model;

namespace Minerel.Scene
{
	public class AwakeningMaterialSelectModeFooter : MonoBehaviour, ICharacterListViewFooter {

		/// <summary>
		/// Maps each requirement id to the character chosen for it. Add ignores a character already
		/// used for any requirement and replaces an earlier choice for the same requirement. For
		/// example, Add(3, 100) then Add(3, 200) leaves {3:200}, and a later Add(4, 200) does
		/// nothing.
		/// </summary>
		public class Selected
		{
			private readonly Dictionary<int, ulong> selected = new Dictionary<int, ulong>();
			public void Add(int characterRequirementId, ulong characterId)
			{
				if (selected.ContainsValue(characterId))
					return;
				
				if (selected.ContainsKey(characterRequirementId))
					selected[characterRequirementId] = characterId;
				else
					selected.Add(characterRequirementId, characterId);
			}

			public bool ContainsCharacter(ulong characterId)
			{
				return selected.ContainsValue(characterId);
			}

			public bool ContainsRequirement(int characterRequirementId)
			{
				return selected.ContainsKey(characterRequirementId);
			}

			public ulong GetCharacterId(int characterRequirementId)
			{
				// Dictionary indexing throws KeyNotFoundException for an unfilled requirement, so
				// check ContainsRequirement first.
				return selected[characterRequirementId];
			}

			public List<ulong> CharacterIds()
			{
				return selected.Values.ToList();
			}
		}
		public class Argument
		{
			public ulong baseCharacterId;
			public int requirementId;
			public Selected awakeningMaterials;
		}

		public Argument arg {get; set;}

		[SerializeField] private CharacterListScene view;
		[SerializeField] private Button submitButton;
		[SerializeField] private OmniButton omniButton;
		[SerializeField] private CharacterListItemRectangular selectedCharacter;

		/// <summary>
		/// Holds the highlight animator of the first item touched since mode entry, so that later
		/// picks start their animation at the same state; OnModeExit clears it.
		/// </summary>
		private Animator characterSelectedAnimator;

  		public void Start()
		{
		            submitButton.OnOneClick(() => {
				if (CanSubmit()){
					arg.awakeningMaterials.Add(arg.requirementId, selectedCharacter.Model.id);
					CharacterAwakeningScene.ChangeScene(arg.baseCharacterId, arg.awakeningMaterials);
				}
		            });
		}

		public void OnModeEnter() { }

		public void OnModeExit() 
		{
			this.characterSelectedAnimator = null;
		}

		public void OnCharacterListChangeStarted() { }

		public void OnCharacterListChangeEnded() { }
		public void OnItemSelected(CharacterListItemRectangular charaItem)
		{
			var requirement = GetCharacterRequirement();
			// Items of any other character leave the selection untouched, but the button state and
			// animator sync below still run.
			if (requirement.characterId == charaItem.GetCharacterListStatus.Chara.characterId)
			{
				if (selectedCharacter != null)
				{
					// Unmark the previous pick first so that at most one item shows the delete
					// flag; tapping the same item again leaves it unmarked and clears the choice.
					selectedCharacter.SetDeleteFlag(false);
				}

				if (selectedCharacter == charaItem)
				{
					selectedCharacter = null;
				}
				else
				{
					charaItem.SetDeleteFlag(true);
					charaItem.SetDeleteFlagNumber(1);
					selectedCharacter = charaItem;
				}
			}
			omniButton.SwitchToggle(CanSubmit());

			if (characterSelectedAnimator == null) 
			{
				characterSelectedAnimator = charaItem.GetDeleteTargetWithNumberAnimator();
			}
			else
			{
				charaItem.DeleteAnimatorPlayByStateInfo(characterSelectedAnimator.GetCurrentAnimatorStateInfo(0));
			}
		}

		private bool CanSubmit()
		{
			var requirement = GetCharacterRequirement();
			return selectedCharacter != null && selectedCharacter.Model.characterId == requirement.characterId;
		}

		private AwakeningCharacterRequirement GetCharacterRequirement()
		{
			return Minerel.Manager.Master.AwakeningCharacterRequirement.Get(arg.requirementId);
		}

	}
}
