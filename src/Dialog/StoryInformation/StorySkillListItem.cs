/*
 * Fills one skill row of the story information list with the characters who have learned the
 * skill, the skill's description and title, and the resources its exchange costs. Init fills
 * everything from one exchange record and a character array, and SetMode later switches the row
 * between its details view and its learners view.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog.StoryInformation
{
	public class StorySkillListItem : MonoBehaviour
	{
		[SerializeField]
		private PrefabPresenter skillTitlePresenter;

		[SerializeField]
		private Text descriptionText;

		[SerializeField]
		private Scene.SuccessSkillSelection.ExchangeResourcePart requireResource;

		[SerializeField]
		private RectTransform learnersRoot;

		[SerializeField]
		private GameObject noLearnerIndicator;

		[SerializeField]
		private GameObject detailsViewObject;

		[SerializeField]
		private GameObject learnersViewObject;

		/// <summary>
		/// Every thumbnail under learnersRoot, inactive ones included, fetched again on each Init
		/// call.
		/// </summary>
		private CharacterThumbnailBasis[] characterThumbnails;

		public void Init(Model.Master.SuccessPointExchange exchange, Model.Character[] characters)
		{
			// The true argument also finds thumbnails hidden by an earlier call. With 4 slots and
			// 2 characters, slots 0 and 1 are shown and set, and slots 2 and 3 are hidden.
			// Characters beyond the slot count get no thumbnail.
			characterThumbnails = learnersRoot.GetComponentsInChildren<CharacterThumbnailBasis>(true);
			for (int i = 0, len = characterThumbnails.Length; i < len; i++)
			{
				characterThumbnails[i].gameObject.SetActive(i < characters.Length);
				if (i < characters.Length)
				{
					characterThumbnails[i].SetCharacter(characters[i]);
				}
			}
			// The "no learner" indicator appears only for an empty array.
			noLearnerIndicator.SetActive(characters.Length == 0);

			Model.Master.Skill skill = Manager.Master.Skill.Get(exchange.skillId);
			// If no skill matches the id, the description and title keep whatever they showed
			// before.
			if (skill != null)
			{
				descriptionText.text = skill.description;

				SkillTitle skillTitle = skillTitlePresenter.GetContent<SkillTitle>();
				if (skillTitle)
				{
					skillTitle.SetSkill(skill);
				}
			}

			// Three card score points and three bonds evidence counts are bundled so that
			// requireResource can show the whole cost at once.
			Success.Data.ExchangeResource exchangeResource = new Success.Data.ExchangeResource
			{
				cardScore = new SuccessCardGame.SuccessCardScore(
					exchange.requirePointPower,
					exchange.requirePointSpeed,
					exchange.requirePointTechnique
					),
				bondsEvidence = new SuccessCardGame.SuccessBondsEvidence(
					exchange.requireBondsEvidencePower,
					exchange.requireBondsEvidenceSpeed,
					exchange.requireBondsEvidenceTechnique
					)
			};
			requireResource.SetResource(exchangeResource);
		}

		public void SetMode(bool altMode)
		{
			// Exactly one of the two views is active: true shows details and false shows learners.
			detailsViewObject.SetActive(altMode);
			learnersViewObject.SetActive(!altMode);
		}
	}
}
