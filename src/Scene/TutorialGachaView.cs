/*
 * Runs the gacha tutorial commentary. It builds four bottom-positioned entries: three text keys
 * and one image entry with index 2. It then opens the tutorial commentary dialog, and when the
 * dialog's observable emits, it hides this view and calls the callback.
 */
namespace Minerel.Scene {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UniRx;
	using Minerel.Dialog;

	public class TutorialGachaView :MonoBehaviour {

		public void Show(Action callback) {
			var commentaryData = new List<CommentaryData>();
			commentaryData.Add (new CommentaryData ("gacha1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom));
			commentaryData.Add (new CommentaryData (2, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom));
			commentaryData.Add (new CommentaryData ("gacha2", CommentaryPattern.String, true, false, CommentaryPosition.Bottom));
			commentaryData.Add (new CommentaryData ("gacha3", CommentaryPattern.String, true, false, CommentaryPosition.Bottom));
			// The view is deactivated before the callback runs, so the callback sees it already
			// hidden.
			TutorialCommentaryDialog.OpenAsObservable (commentaryData, false).Subscribe (_ => {
				this.gameObject.SetActive (false);
				callback ();
			});
		}
	}
}
