/*
 * Shows a details dialog whose body string is handed to a MatchEventDetailsDialogContent for
 * rendering. Both the close button and the back event close it with result true. Show logs an
 * error and returns without changing anything when the content reference or the argument is
 * missing.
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
    public class MatchEventDetailsDialog : DialogBase<MatchEventDetailsDialog, MatchEventDetailsDialog.Argument, bool> {

		[SerializeField]
		private MatchEventDetailsDialogContent detailContent;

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
