/*
 * Opens the game's common dialogs: a one-button OK dialog built from an OkCancelDialog argument,
 * and the star purchase flow, which either asks for a birthday first or refreshes user and shop
 * data over the network before showing the purchase dialog.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Minerel.Dialog;
using UniRx;
using System.Collections.Generic;
using Minerel.Network;
using Minerel.Scene;
using Minerel.Manager;

namespace Minerel.GUI
{
	public class DialogUtil
	{
		public static void showOkDialog(string title, string body, Action cancelAction = null, string okButtonText = null, bool isBackKeyEnable = true, bool asSystemDialog = false)
		{
			var okButton = new global::Minerel.Dialog.OkCancelDialog.ButtonParameter {
				color = global::Minerel.Dialog.OkCancelDialog.ButtonColor.White,
				text = okButtonText ?? NonMonoSingleton<Localize>.I.Get("Ok")
			};
			
			// The sound effect is attached only when the default localized label is used, so a
			// caller-supplied label leaves se unset.
			if (okButtonText == null)
				okButton.se = "se_006";

			var argument = new global::Minerel.Dialog.OkCancelDialog.Argument {
				title = title,
				description = body,
				cancelButton = null,
				okButton = okButton
			};
			// With a null cancelButton only the OK button appears, and cancelAction, if given,
			// runs on each emission while the emitted value is ignored.
			DialogBase<global::Minerel.Dialog.OkCancelDialog, global::Minerel.Dialog.OkCancelDialog.Argument, bool>.OpenAsObservable(argument, asSystemDialog).Subscribe(_ => {
				if (cancelAction != null) {
					cancelAction();
				}
			});
		}

	    /// <summary>
	    /// スター購入ダイアログを表示する
	    /// </summary>
		public static void ShowPurchaseStarDialog()
	    {
	        if (!BirthdayManager.IsUpdateRequired())
	        {
	            var taskList = new List<ApiTask>
	            {
	                new UserTask(),
	                new ShopProductsTask()
	            };

	            var info = new NetworkManager.TaskListInfo(taskList)
	            {
	                CheckAssetUpdate = true,
	            };
	            info.OnSuccess += delegate
	            {
	                DialogBase<PurchaseStarDialog>.Open();
	            };

	            PersistentSingleton<NetworkManager>.I.Connect(info);
	        }
	        else
	        {
	            DialogBase<BirthdayInputDialog>.Open();
	        }
	    }
	}
}
