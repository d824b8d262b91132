/*
 * Opens TutorialCommentaryDialog with an image entry built from tipsImageNum placed first,
 * followed by the given commentary entries in order. The dialog's result is ignored.
 */
using System.Collections.Generic;
using Minerel.Dialog;
using Minerel.GUI;
using UnityEngine;
using UniRx;

namespace Minerel.Scene
{
	public class TutorialTipsView : MonoBehaviour
	{
		public void SetTipsImage(List<CommentaryData> comList)
		{
			List<CommentaryData> list = new List<CommentaryData>
			{
				new CommentaryData(this.tipsImageNum.ToString(), CommentaryPattern.Image, true, true, CommentaryPosition.Bottom, false)
			};
			list.AddRange(comList);
			DialogBase<TutorialCommentaryDialog, List<CommentaryData>, bool>.OpenAsObservable(list, false).Subscribe();
		}

		[SerializeField]
		private int tipsImageNum;
	}
}
