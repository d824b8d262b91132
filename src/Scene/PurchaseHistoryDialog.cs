/*
 * Lists the player's past star purchases. Show clears the grid and calls Request, which fetches
 * the Android product list and payment orders in one task list. On success, each order is matched
 * to a product by productId to get its title, turned into a PurchaseInfo, sorted newest first and
 * passed to Set with the free and paid star counts from the user data. Set writes the three star
 * totals, shows the empty marker when there are no orders and adds one grid item per purchase.
 * Hide clears the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Iap;
using Minerel.Manager;
using static Minerel.Manager.Player;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class PurchaseHistoryDialog : DialogBase<PurchaseHistoryDialog>
	{
		[SerializeField]
		private Text totalText = null;
		[SerializeField]
		private Text freeText = null;
		[SerializeField]
		private Text paidText = null;

		[SerializeField]
		private GridViewController gridViewController = null;

		[SerializeField]
		private Button closeButton = null;

		[SerializeField]
		private GameObject historyItemPrefab = null;
		[SerializeField]
		private GameObject nonText = null;


		private List<IapProduct> productList = new List<IapProduct>();

		void Start()
		{
			closeButton.OnOneClick(() => Close());
		}

		public void Set(List<PurchaseInfo> list, int freeStar, int paidStar)
		{
			freeText.text = Localize.I.Format("PurchaseHistoryFree", freeStar);
			paidText.text = Localize.I.Format("PurchaseHistoryPaid", paidStar);
			totalText.text = Localize.I.Format("PurchaseHistoryTotal", freeStar + paidStar);

			nonText.SetActive(!list.Any());

			foreach(var info in list)
			{
				var item = GameObjectUtil.Instantiate(historyItemPrefab, null, null);
				var component = item.GetComponent<PurchaseHistoryItem>();
				component.Set(info);
				gridViewController.AddNode(item);
			}
		}

		private void Request()
		{
			var fetchProductsTask = new FetchAndroidProductsTask();
			var paymentOrderTask = new PaymentOrdersAndroidTask();
			var info = new NetworkManager.TaskListInfo(new List<ApiTask>
			{
				fetchProductsTask,
				paymentOrderTask,
			});

			info.OnSuccess += () =>
			{
				productList = fetchProductsTask.GetDeserialized<IapProductList>().shopStarProducts;

				// Orders are read from the PaymentOrder store, not the task object; a null list
				// yields an empty history.
				var list = Minerel.Manager.Player.PaymentOrder.Get.paymentOrders;

				var paymentList = new List<PurchaseInfo>();

				if (list != null)
				{
					foreach (var order in list)
					{
						// Orders whose productId matches no fetched product still get a row, using
						// a placeholder name.
						var product = productList.Find((a) => a.productId == order.productId);
						
						var info2 = new PurchaseInfo()
						{
							Date = order.purchasedAt,
							ItemName = product == null ? "<UNKNOWN PRODUCT>" : product.title,
							Quantity = order.quantity,
							Price = Convert.ToInt32(order.price),
							Currency = order.currency,
						};
						paymentList.Add(info2);
					}
				}

				var free = User.Get.user.freeStar;

				var paid = User.Get.user.purchasedStar;

				// The comparator returns 1 whenever x is not later than y, so later dates come
				// first; equal dates also return 1.
				paymentList.Sort((x, y) => x.Date <= y.Date ? 1 : -1);

				this.Set(paymentList, free, paid);
			};

			NetworkManager.I.Connect(info);
		}

		public override void Show()
		{
			this.gridViewController.DeleteAllNode();
			Request();
		}

		public override void Hide()
		{
			this.gridViewController.DeleteAllNode();
		}
	}
}
