/*
 * A TMLBase subclass whose InitContent forwards a content string to the base InitContent with the
 * flag set to true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Minerel.GUI;
namespace Minerel.Dialog
{
	/// <summary> 試合イベント詳細アイコン </summary>
	public class MatchEventDetailsDialogContent : TMLBase{
		public MatchEventDetailsDialogContent()
		{
		}

		public void InitContent(string content)
		{
			base.InitContent(content, true);
		}
	}
}
