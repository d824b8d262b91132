/*
 * Shows a text body through a MatchRankingAnnouncementDialogContent, which receives the argument's
 * body string in Show. Both the close button and the back event close the dialog with result true.
 * A missing content reference or a null argument is logged, and the dialog is left unfilled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Minerel;
using Minerel.Scene;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Match;
using Object = UnityEngine.Object;
using Minerel.Manager;
using DG.Tweening;

namespace Minerel.Dialog
{
	/// <summary>
	///マッチランキング規定/発表ダイアログ
	/// </summary>
    public class MatchRankingAnnouncementDialog : DialogBase<MatchRankingAnnouncementDialog, MatchRankingAnnouncementDialog.Argument, bool> {

		[SerializeField]
		private MatchRankingAnnouncementDialogContent detailContent;

		[SerializeField]
		private Button CloseButton;

		private void Awake()
		{
			CloseButton.OnOneClick(()=>
			{
				Close(true);
			});
		}

		public override void Show(Argument argument)
		{
			if (this.detailContent == null)
			{
				Debug.LogError("detailContent is null");
				return;
			}

			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}

			detailContent.InitContent(argument.body);
		}

		public override void OnBackEvent()
		{
			Close(true);
		}

		public class Argument
		{
			public string body;
		}
	}
}
