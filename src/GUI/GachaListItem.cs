/*
 * Renders one gacha banner in a list and picks one of three menu panels for it. SetGacha applies
 * the banner sprite and material, classifies the gacha, stores the chosen panel's GameObject in
 * menuObject, and hands the gacha to that panel through IGachaMenu. All three panels are hidden
 * during selection and none is shown again here. The public SetMenuActive(bool) toggles the stored
 * panel, so SetGacha must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class GachaListItem : MonoBehaviour
	{
		public enum MenuType
		{
			TicketOnly,
			Limited,
			Normal
		}

		[SerializeField] private Image image;

		[SerializeField] private TicketOnlyGachaMenu ticketOnlyMenu;
		[SerializeField] private LimitedGachaMenu limitedMenu;
		[SerializeField] private NormalGachaMenu normalMenu; 

		public Action<Model.Gacha, Model.GachaVariation> onClickGachaButton;

		private GameObject menuObject;

		public void SetGacha(Model.Gacha gacha)
		{
			image.sprite = gacha.GetBannerSprite();

			//マテリアルを設定
			var mat = gacha.GetBannerMaterial();
			image.material = mat;
			// The image is enabled only when a banner material exists; OnDestroy uses this flag to
			// decide whether to destroy the material.
			image.enabled = (mat) ? true : false;

			//ガチャのタイプでメニュー切り替え
			var type = GetButtonType(gacha);
			SetMenuActive(type);

			//ガチャ情報セット
			var gachaMenu = GetGachaMenu(type);
			gachaMenu.SetGacha(gacha);
		}

		private MenuType GetButtonType(Model.Gacha gacha)
		{
			// The ticket category is checked before the variation count. Otherwise two or fewer
			// variations select the limited menu: 2 variations give Limited, 3 give Normal.
			if(gacha.category == Model.Gacha.GachaCategory.Ticket) return MenuType.TicketOnly;
			if(gacha.variations.Count <= 2) return MenuType.Limited;
			return MenuType.Normal;
		}

		private IGachaMenu GetGachaMenu(MenuType type)
		{
			IGachaMenu menu = null;

			switch (type)
			{
				case MenuType.TicketOnly:
					menu = ticketOnlyMenu;
					break;
				case MenuType.Limited:
					menu = limitedMenu;
					break;
				case MenuType.Normal:
					menu = normalMenu;
					break;
				default: break;
			}

			return menu;
		}

		/// <summary>
		/// メニュー表示切り替え
		/// </summary>
		/// <param name="isActive"></param>
		public void SetMenuActive(bool isActive)
		{
			// menuObject is set only inside SetMenuActive(MenuType), which SetGacha calls, so this
			// works only after a gacha has been set.
			menuObject.SetActive(isActive);
		}

		/// <summary>
		/// メニューの種類によってメニューの表示非表示切り替え
		/// </summary>
		/// <param name="type"></param>
		private void SetMenuActive(MenuType type)
		{
			// All panels are hidden first, so at most the one stored below can later be shown
			// through SetMenuActive(bool).
			ticketOnlyMenu.gameObject.SetActive(false);
			limitedMenu.gameObject.SetActive(false);
			normalMenu.gameObject.SetActive(false);

			switch (type)
			{
				case MenuType.TicketOnly:
					menuObject = ticketOnlyMenu.gameObject;
					break;
				case MenuType.Limited:
					menuObject = limitedMenu.gameObject;
					break;
				case MenuType.Normal:
					menuObject = normalMenu.gameObject;
					break;
				default: break;
			}
		}

		private void OnDestroy()
		{
			if(image)
			{
				image.sprite = null;

				if(image.enabled)
				{
					// The material is destroyed only when the image is enabled, which SetGacha
					// ties to a non-null banner material.
					Destroy(image.material);
				}
			}
		}
	}
}
