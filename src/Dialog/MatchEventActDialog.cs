/*
 * Fills a dialog with rank-before, rank-after, body and act texts taken from an Argument, and
 * closes it when the OK button is pressed. Show only copies the four strings into their Text
 * fields, and Start wires the button.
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
    public class MatchEventActDialog : DialogBase<MatchEventActDialog, MatchEventActDialog.Argument, bool> {

		[SerializeField]
		private Text textRankBefore;

		[SerializeField]
		private Text textRankAfter;

		[SerializeField]
		private Text bodyText;

		[SerializeField]
		private ProgressBar actGauge;

		[SerializeField]
		private Text actText;

		[SerializeField]
		private Button okButton;

        private void Start()
        {
			okButton.OnOneClick(() =>
			{
				PersistentSingleton<AudioManager>.I.PlaySe("se_006");
				Close();
			});
        }

        public override void Show(Argument argument)
        {
			textRankBefore.text = argument.textRankBefore;
			textRankAfter.text = argument.textRankAfter;
			bodyText.text = argument.bodyText;
			actText.text = argument.actText;
		}

		/// <summary>
		/// Plain data holder. The caller fills all four strings before opening the dialog, and Show
		/// neither formats nor checks them.
		/// </summary>
		public class Argument
		{
			public string textRankBefore;
			public string textRankAfter;
			public string bodyText;
			public string actText;
		}
	}
}
