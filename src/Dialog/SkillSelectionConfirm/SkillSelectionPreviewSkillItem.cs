/*
 * Draws one preview slot: a skill title through a presenter, a badge for new skills, and a
 * background sprite that tells an available slot from a padding one.
 */
using Minerel.GUI;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog.SkillSelectionConfirm
{
	public class SkillSelectionPreviewSkillItem : MonoBehaviour
	{
		public struct SkillSet
		{
			public Skill skill;
			public bool isNew;
		}

		[SerializeField] PrefabPresenter skillTitlePresenter = null;
		[SerializeField] Image newImage = null;
		[SerializeField] Sprite emptySprite = null;
		[SerializeField] Sprite paddingSprite = null;

		SkillTitle skillTitle = null;

		SkillTitle SkillTitles
		{
			get {
				if (skillTitle == null) {
					skillTitle = skillTitlePresenter.GetContent<SkillTitle>();
				}

				return skillTitle;
			}
		}

		public void SetSkill(SkillSet skillSet)
		{
			// A null skill hides the presenter and the badge, which is how cleared padding slots
			// are drawn.
			skillTitlePresenter.gameObject.SetActive(skillSet.skill != null);
			if (skillSet.skill != null) {
				SkillTitles.SetActive(true);
				SkillTitles.SetSkill(skillSet.skill);
				newImage.enabled = skillSet.isNew;
			}
			else {
				SkillTitles.SetActive(false);
				newImage.enabled = false;
			}
		}

		public void SetSlotAvailable(bool available)
		{
			// Needs an Image on this same object; only its sprite is swapped.
			var image = GetComponent<Image>();
			image.sprite = available ? emptySprite : paddingSprite;
		}

		public void SetNew(bool enabled)
		{
			newImage.enabled = enabled;
		}
	}
}
