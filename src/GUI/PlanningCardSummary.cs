/*
 * Fills a summary panel for a SuccessPlanningCard. The thumbnail comes through the prefab
 * presenter, then the panel shows either the training card's three point values or its
 * action-effect icons. Last comes an owner badge, chosen by owner type and by whether the card is
 * additional.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.SuccessCardGame.UI;
using Minerel.SuccessCardGame;

namespace Minerel.GUI {
	/// <summary>
	/// 作戦カードの基本情報を表示するUI
	/// 主にデッキ変更画面、作戦カードバトル時の設定画面
	/// </summary>
	public class PlanningCardSummary : MonoBehaviour {

		/// <summary>
		/// None shows no owner badge.
		/// </summary>
		public enum OwnerType {
			None,
			Player,
			Supporter,
		}

		[SerializeField]
		private PrefabPresenter cardThumbnailPresenter;

		[SerializeField]
		private GameObject trainingInfoRoot;
		[SerializeField]
		private GameObject actionInfoRoot;

		[SerializeField]
		private Text powerText;
		[SerializeField]
		private Text speedText;
		[SerializeField]
		private Text techniqueText;
		[SerializeField]
		private Image[] effectImages;

		[SerializeField]
		private Image ownerTypeImage;
		[SerializeField]
		private Sprite playerOwnIcon;
		[SerializeField]
		private Sprite playerOwnPlusIcon;
		[SerializeField]
		private Sprite supporterOwnIcon;
		[SerializeField]
		private Sprite supporterOwnPlusIcon;

		public void SetPlanningCard(SuccessPlanningCard card, OwnerType ownerType) {
			// The presenter supplies the SuccessCardImage through a callback, and its category
			// label is hidden.
			cardThumbnailPresenter.GetContent<SuccessCardImage>(cardImage => {
				cardImage.Init(card, true);
				cardImage.SetCategoryLabelActive(false);
			});

			var trainingCard = card.TrainingCard;
			// The two info roots are exclusive: the same flag shows one and hides the other.
			trainingInfoRoot.SetActive(trainingCard);
			actionInfoRoot.SetActive(!trainingCard);
			if (trainingCard) {
				powerText.text = card.GetPowerPoint().ToString();
				speedText.text = card.GetSpeedPoint().ToString();
				techniqueText.text = card.GetTechniquePoint().ToString();
			} else {
		     	var effectIconList = SuccessCardResources.I.GetActionEffectIcons(card, true);
				// Slots past the icon count are hidden, so with 3 slots and 2 icons the third is
				// off. Icons beyond the slot count are not shown.
				for (int i = 0, count = effectImages.Length; i < count; ++i) {
					effectImages[i].enabled = i < effectIconList.Count;
					if (i < effectIconList.Count) {
						effectImages[i].sprite = effectIconList[i];
					}
				}
			}

			var ownerTypeSprite = GetOwnerTypeSprite(ownerType, card.AdditionalCard);
			ownerTypeImage.enabled = ownerTypeSprite != null;
			if (ownerTypeSprite != null) {
				ownerTypeImage.sprite = ownerTypeSprite;
				// Resizes the badge to the chosen sprite's own pixel size.
				ownerTypeImage.SetNativeSize();
			}
		}

		private Sprite GetOwnerTypeSprite(OwnerType ownerType, bool shopCard) {
			switch (ownerType) {
				case OwnerType.Player:		return shopCard ? playerOwnPlusIcon : playerOwnIcon;
				case OwnerType.Supporter:	return shopCard ? supporterOwnPlusIcon : supporterOwnIcon;
			}
			return null;
		}
	}
}
