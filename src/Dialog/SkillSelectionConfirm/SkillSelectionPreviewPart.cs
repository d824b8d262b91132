/*
 * Fills a fixed set of child skill slots from a skill array: entries within the array show a skill
 * each, slots past it are cleared and shown only when padding is enabled, and the whole part hides
 * when the array is empty.
 */
using UnityEngine;

namespace Minerel.Dialog.SkillSelectionConfirm
{
	public class SkillSelectionPreviewPart : MonoBehaviour
	{
		[SerializeField] RectTransform skillsBase = null;
		[SerializeField] bool showPaddingSlots = false;

		SkillSelectionPreviewSkillItem[] items = null;

		/// <summary>
		/// Looked up once on first use, so slots added under skillsBase later are not picked up.
		/// </summary>
		SkillSelectionPreviewSkillItem[] Items
		{
			get {
				if (items == null) {
					items = skillsBase.GetComponentsInChildren<SkillSelectionPreviewSkillItem>();
				}

				return items;
			}
		}

		public void SetSkills(SkillSelectionPreviewSkillItem.SkillSet[] skills, int slotCount)
		{
			gameObject.SetActive(skills.Length > 0);
			if (!gameObject.activeSelf) {
				return;
			}

			var items = Items;

			for (var i = 0; i < items.Length; i++)
			{
				if (i < skills.Length) {
					items[i].gameObject.SetActive(true);
					// For example, 3 skills with slotCount 2 mark the third slot as unavailable.
					items[i].SetSlotAvailable(i < slotCount);
					items[i].SetSkill(skills[i]);
				}
				else {
					items[i].gameObject.SetActive(showPaddingSlots);
					items[i].SetSlotAvailable(false);
					items[i].SetSkill(new SkillSelectionPreviewSkillItem.SkillSet());
				}
			}
		}
	}
}
