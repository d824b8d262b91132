/*
 * A TMLBase subclass that forwards a content string to the base InitContent with the flag set to
 * true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Minerel.GUI;
namespace Minerel.Dialog
{
	public class MatchRankingAnnouncementDialogContent : TMLBase{
		public MatchRankingAnnouncementDialogContent()
		{
		}

		public void InitContent(string content)
		{
			base.InitContent(content, true);
		}
	}
}
