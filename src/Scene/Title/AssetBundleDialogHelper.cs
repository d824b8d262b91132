/*
 * Opens the title scene's localized dialogs for asset download and cache clearing, with every text
 * looked up by key from the Localize singleton. The two confirm dialogs, and the cache-clear
 * complete dialog, call onAccept only when OkCancelDialog emits true, and a null onAccept is
 * skipped. The downloading-complete dialog instead runs onAccept when its observable terminates.
 * ShowCacheClearCompleteDialog runs onInvoke first, then shows the result.
 */
using System;
using UniRx;


using Minerel.Dialog;
using Minerel.GUI;

namespace Minerel.Scene.Title
{
	public static class AssetBundleDialogHelper
	{
        public static void ShowDownloadAlreadyCompletedDialog(Action onAccept = null)
        {
            // Goes through DialogUtil's OK dialog instead of OkCancelDialog, passing onAccept
            // straight through, possibly null.
            DialogUtil.showOkDialog(
                NonMonoSingleton<Localize>.I.Get("AssetDownloadAlreadyCompletedHeader"),
                NonMonoSingleton<Localize>.I.Get("AssetDownloadAlreadyCompletedBody"),
                onAccept,
                NonMonoSingleton<Localize>.I.Get("Ok"));
        }

		public static void ShowDownloadConfirmDialog(Action onAccept = null)
		{
			var argument = new OkCancelDialog.Argument()
			{
				title = NonMonoSingleton<Localize>.I.Get("titleAssetDownloadConfirmTitle"),
				description = NonMonoSingleton<Localize>.I.Get("titleAssetDownloadConfirmBody"),
			};
			// Only the OK label changes here; the cancel slot gets the standard Cancel parameter.
			argument.okButton.text = NonMonoSingleton<Localize>.I.Get("dialogRun");
			argument.cancelButton = OkCancelDialog.ButtonParameter.Cancel();
			OkCancelDialog.OpenAsObservable(argument)
				.Subscribe(result => { if (result && onAccept != null) onAccept(); });
		}

		public static void ShowDownloadingCompleteDialog(Action onAccept = null)
		{
			var argument = new OkCancelDialog.Argument()
			{
				title = NonMonoSingleton<Localize>.I.Get("TitleAssetDownloadingCompleteHeader"),
				description = NonMonoSingleton<Localize>.I.Get("TitleAssetDownloadingCompleteBody"),
			};
			argument.okButton.text = NonMonoSingleton<Localize>.I.Get("Ok");
			// The cancel button is hidden, so the player sees only a white OK button.
			argument.cancelButton.active = false;
			argument.okButton.color = OkCancelDialog.ButtonColor.White;
			// onAccept runs when the dialog's observable terminates, on completion or error, and
			// not on a chosen result. A null onAccept is replaced by an empty action.
			OkCancelDialog.OpenAsObservable(argument, true)
				.DoOnTerminate(onAccept ?? (() => { }))
				.Subscribe();
		}

		public static void ShowCacheClearConfirmDialog(Action onAccept = null)
		{
			var argument = new OkCancelDialog.Argument()
			{
				title = NonMonoSingleton<Localize>.I.Get("titleCacheClearConfirmTitle"),
				description = NonMonoSingleton<Localize>.I.Get("titleCacheClearConfirmBody"),
			};
			// Replaces okButton with a fresh Ok() parameter before setting its label and yellow
			// color.
			argument.okButton = OkCancelDialog.ButtonParameter.Ok();
			argument.okButton.text = NonMonoSingleton<Localize>.I.Get("dialogRun");
			argument.okButton.color = OkCancelDialog.ButtonColor.Yellow;
			argument.cancelButton = OkCancelDialog.ButtonParameter.Cancel();
			OkCancelDialog.OpenAsObservable(argument)
				.Subscribe(result => { if (result && onAccept != null) onAccept(); });
		}

		public static void ShowCacheClearCompleteDialog(Action onInvoke, Action onAccept = null)
		{
			// onInvoke must be non-null; it runs synchronously, before the completion dialog
			// opens.
			onInvoke();
			// okButton is null and the only button is an Ok() parameter in the cancel slot;
			// onAccept still runs only if the observable emits true.
			var argument = new OkCancelDialog.Argument()
			{
				title = NonMonoSingleton<Localize>.I.Get("TitleCacheClearCompleteHeader"),
				description = NonMonoSingleton<Localize>.I.Get("TitleCacheClearCompleteBody"),
				okButton = null,
				cancelButton = OkCancelDialog.ButtonParameter.Ok()
			};
			OkCancelDialog.OpenAsObservable(argument)
				.Subscribe(result => { if (result && onAccept != null) onAccept(); });
		}
	}
}
