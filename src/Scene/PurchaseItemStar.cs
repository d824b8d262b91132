/*
 * Renders one real-money star product in the shop and controls when it can be bought. Set stores
 * the product and billing limit, then picks the sale or normal layout and fills the remaining sale
 * time, remaining stock and price. It also wires the purchase button and subscribes a per-frame
 * watch on boughtCount that refreshes the stock label when the count changes. A click must pass
 * the sold-out, expiry and monthly billing checks before OnPurchaseButtonClicked receives the
 * product.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Iap;
using Minerel.Manager;
using UniRx;
using UniRx.Triggers;
using System;

namespace Minerel.Scene
{
	public class PurchaseItemStar : MonoBehaviour
	{
		[SerializeField]
		private Image starIcon;
		[SerializeField]
		private Image saleIcon;
		[SerializeField]
		private GameObject normalBg;
		[SerializeField]
		private GameObject saleBg;
		[SerializeField]
		private GameObject saleGritter;
		[SerializeField]
		private Text qtyCount;
		[SerializeField]
		private Text qtySaleCount;
		[SerializeField]
		private Text remainTime;
		[SerializeField]
		private Text remainCount;
		[SerializeField]
		private Image remainCountIcon;
		[SerializeField]
		private Text price;
		[SerializeField]
		private Button purchaseButton;
		[SerializeField]
		private GameObject purchaseLimitMask;
		[SerializeField]
		private GameObject salePurchaseLimitMask;
		
		public IapProduct ItemModel { get; set;}
		public Action<IapProduct> OnPurchaseButtonClicked;
		
		/// <summary>
		/// The cap that IsMonthlyLimit compares against monthly billing plus this product's price.
		/// </summary>
		private int billingLimit;

		private void SetProductImage(Sprite sprite)
		{
			if (starIcon != null)
			{
				starIcon.sprite = sprite;
			}
		}

		public void Set(IapProduct item, int billingLimit)
		{
			ItemModel = item;
			this.billingLimit = billingLimit;

			var sprite = item.GetThumbnailSprite();

			if (sprite != null)
			{
				SetProductImage(sprite);
			}
			
			{
				normalBg.SetActive(!item.displaySaleIcon);
				saleBg.SetActive(item.displaySaleIcon);
				saleGritter.SetActive(item.displaySaleIcon);
				saleIcon.gameObject.SetActive(item.displaySaleIcon);

				if (item.displaySaleIcon)
				{
					// A zero or negative additionalQuantity means there is no bonus, so only the
					// base quantity is shown.
					qtySaleCount.text = item.additionalQuantity <= 0
						? string.Format(Localize.I.Get("ShopStarCount"), item.quantity)
						: string.Format(Localize.I.Get("ShopStarBonusCount"), item.quantity, item.additionalQuantity);
					qtyCount.gameObject.SetActive(false);
				}
				else
				{
					qtyCount.text = string.Format(Localize.I.Get("ShopStarCount"), item.quantity);
					qtySaleCount.gameObject.SetActive(false);
				}

				var timeLeft = TimeUtil.FromUnixTime(item.expiredAt) - TimeManager.Now;

				if (item.displaySaleIcon)
				{
					// E.g. 2 days 5 hours left fails Days > 2 and shows 53 hours, while 40 minutes
					// left shows 40 minutes.
					if (timeLeft.Days > 2)
						remainTime.text = string.Format(Localize.I.Get("ShopPurchaseRemainTimeDays"), timeLeft.Days);
					else if (timeLeft.TotalHours < 1.0)
						remainTime.text = string.Format(Localize.I.Get("ShopPurchaseRemainTimeMinutes"), timeLeft.Minutes);
					else
						remainTime.text = string.Format(Localize.I.Get("ShopPurchaseRemainTimeHours"), Mathf.Floor((float) timeLeft.TotalHours));
				}

				if (item.totalCount > 0)
				{
					remainCount.text = (item.totalCount - item.boughtCount).ToString();
					remainCountIcon.gameObject.SetActive(true);
				}
				else
				{
					remainCountIcon.gameObject.SetActive(false);
				}

				// JPY uses its own format without a currency code; other currencies pass the code
				// first.
				if (item.currency == "JPY")
				{
					price.text = string.Format(Localize.I.Get("ShopRealCurrency"), item.NumberPrice);
				}
				else
				{
					price.text = string.Format(Localize.I.Get("ShopRealCurrencyOverSeas"), item.currency, item.NumberPrice);
				}
			}
			
			purchaseButton.OnOneClick(() =>
			{
				// A positive totalCount is a stock cap, and once boughtCount reaches it the click
				// is ignored.
				if (item.totalCount > 0 && item.boughtCount >= item.totalCount)
				{
					return;
				}
				
				if (item.expiredAt < TimeManager.ClientTimeStamp)
				{
					DialogUtil.showOkDialog(Localize.I.Get("ShopUnConsumedItemFoundHeader"), Localize.I.Get("ShopProductHasExpired"), () =>
					{
						// An expired product shows a notice whose OK button closes every open
						// dialog.
						DialogManager.CloseAll();
					});
					return;
				}

				if (IsMonthlyLimit())
				{
					return;
				}

				if (OnPurchaseButtonClicked != null)
					OnPurchaseButtonClicked(ItemModel);
			});
			
			// Reads boughtCount every frame but redraws only when it changes, so stock changes
			// made elsewhere reach the label.
			this.UpdateAsObservable().Select(_ => item.boughtCount).DistinctUntilChanged().Subscribe(count => {
				if (item.totalCount > 0)
				{
					remainCount.text = (item.totalCount - item.boughtCount).ToString();
					remainCountIcon.gameObject.SetActive(true);
				}
				else
				{
					remainCountIcon.gameObject.SetActive(false);
				}
			});

			purchaseLimitMask.SetActive(IsMonthlyLimit());
			salePurchaseLimitMask.SetActive(IsMonthlyLimit() && saleIcon.gameObject.activeSelf);
		}

		private bool IsMonthlyLimit()
		{
			// Only JPY products are capped: e.g. monthlyBilling 9000 plus price "1200" gives
			// 10200, which is above a limit of 10000, so the click is blocked and the mask shows.
			return (ItemModel.currency == "JPY") && ((Player.User.Get.user.monthlyBilling + int.Parse(ItemModel.NumberPrice)) > billingLimit);
		}
	}
}
