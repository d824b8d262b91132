/*
 * Drives the order check panel. Show rebuilds one OrderCheckListItem for each starting member of
 * the player's team, numbered from 1. SetSupporter adds or hides a separate supporter row numbered
 * 0, and SetIngameMode hides objects that do not belong in a running story. Next and skill check
 * only raise events for the owner, while the order button opens the order composition scene
 * additively.
 */
using Minerel.Scene.SuccessSkillSelection;
using Minerel.Dialog;
namespace Minerel.Scene.SuccessPreparation
{
	using System;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	using Minerel.GUI;
	using Minerel.Model;
	using Minerel.Scene;
	using Minerel.Manager;

	public class OrderCheckView : SuccessPreparationView
	{
		[SerializeField]
		private RectTransform orderListRoot;

		[SerializeField]
		private GameObject orderListItemOrigin;

		[SerializeField]
		private Button nextButton;

		[SerializeField]
		private Button orderButton;

		[SerializeField]
		private Button skillCheckButton;

		[SerializeField]
		private Button helpButton;

		[SerializeField]
		private GameObject[] hiddenObjectsForIngame;
		
		[SerializeField]
		private GameObject supporterOject;

		[SerializeField]
		private OrderCheckListItem supporterItem;

		private OrderCheckListItem[] items;

		public bool IngameMode { get; private set; }

		public event Action OnNext, OnSkillCheck;

		private void Start()
		{
			nextButton.OnOneClick(() =>
			{
				if (OnNext != null)
				{
					OnNext();
				}
			});

			orderButton.OnOneClick(() =>
			{
				SceneBase<OrderCompositionScene, OrderCompositionScene.Argument>.ChangeScene(null, SceneOption.Additive);
			});

			skillCheckButton.OnOneClick(() =>
			{
				if (OnSkillCheck != null)
				{
					OnSkillCheck();
				}
			});
			
			helpButton.OnOneClick(()=> {
				InstantHelpDialog.Open(46);
			});

			// Start resets in-game mode and the supporter to off, so a caller must set them after
			// this Start has run or its settings are lost.
			orderListItemOrigin.SetActive(false);
			supporterOject.SetActive(false);
			SetIngameMode(false);
			SetSupporter(null);
		}

		public override void Show()
		{
			base.Show();

			// Rows from a previous Show are destroyed rather than reused, so each call reflects
			// the current starting order.
			if (items != null)
			{
				foreach (var item in items)
				{
					Destroy(item.gameObject);
				}

				items = null;
			}

			var orderNumber = 1;
			
			items = Player.Team.Get.order.GetStartingMembers().
				Select(tc =>
				{
					var character = tc.Character;
					// ToArray runs the Select at once and in sequence, so the counter numbers the
					// rows 1, 2, 3 and so on in starting order.
					return CreateListItem(character, orderNumber++);
				})
				.ToArray();
			
			var p = orderListRoot.anchoredPosition;
			p.y = 0; //0に戻しておく。なぜか2階目に再度入るとここがスクロールされた状態になってた
			orderListRoot.anchoredPosition = p;
		}

		public void SetIngameMode(bool enable)
		{
			foreach (var go in hiddenObjectsForIngame)
			{
				go.SetActive(!enable);
			}
			
			this.IngameMode = enable;
		}

		/// <summary>
		/// サポートキャラを設定する。
		/// null設定で、非表示になる。
		/// </summary>
		/// <param name="character"></param>
		public void SetSupporter(Character character)
		{
			supporterOject.SetActive(character!=null);
			if(character != null)
			{
				// Moving the supporter row to the last sibling places it after the rows that share
				// its parent at the time of the call.
				supporterOject.transform.SetAsLastSibling();
				supporterItem.SetCharacter(character, 0);
			}			
		}

		private OrderCheckListItem CreateListItem(Character character, int orderNumber)
		{
			var item = orderListItemOrigin.InstantiateWith<OrderCheckListItem>(orderListRoot);
			item.gameObject.SetActive(true);
			item.SetCharacter(character, orderNumber);
			return item;
		}
	}
}
