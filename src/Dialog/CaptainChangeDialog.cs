/*
 * Builds a scrolling list of an order's starting members followed by its filled bench slots,
 * marking the current captain, and closes with a captain id as the result. Show stores the current
 * captain, creates the title and row objects under contentArea, turns off an overlay image on
 * alternating rows, and resets the scroll to the top one frame later. The close button and back
 * both return the stored id unchanged, while SetNewCaptainId replaces it and closes with the new
 * id.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UIWidgets;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
	public class CaptainChangeDialog : DialogBase<CaptainChangeDialog, MyOrder, ulong>
	{
		[SerializeField] private GameObject listItemTemplate;
		[SerializeField] private GameObject startingMemberTitle;
		[SerializeField] private GameObject benchMemberTitle;

		[SerializeField] private GameObject contentArea;
		[SerializeField] private ScrollRect scrollRect;

		[SerializeField] private Button closeButton;
		/// <summary>
		/// Result handed to Close; starts as the order's captain and is replaced only by
		/// SetNewCaptainId.
		/// </summary>
		private ulong captainId;
		/// <summary>
		/// Rows in display order, starting members first and bench after; the section title objects
		/// are not added here.
		/// </summary>
		private List<CaptainChangeListItem> listItem = new List<CaptainChangeListItem>();

		public override void Show(MyOrder argument)
		{
			//現在のキャプテンを保持しておく
			captainId = argument.CaptainId;

			var startingMemberTitleObj = startingMemberTitle.Instantiate(contentArea.transform);
			startingMemberTitleObj.SetActive(true);

			//スタメンを生成
			foreach (TeamCharacter c in argument.GetStartingMemberList())
			{
				var obj = listItemTemplate.Instantiate(contentArea.transform);
				obj.SetActive(true);
				var script = obj.GetComponent<CaptainChangeListItem>();
				// The second argument tells the row whether this member is the current captain.
				script.Set(c, c.id == captainId);
				listItem.Add(script);
			}

			// An id of 0 marks an empty bench slot, so the bench title and rows appear only when
			// at least one slot is filled.
			if (argument.GetBenchMemberList().Any(a => a.id != 0)) // ベンチが空じゃたらベンチを表示する。
			{
				var benchMemberTitleObj = benchMemberTitle.Instantiate(contentArea.transform);
				benchMemberTitleObj.SetActive(true);
				argument.GetBenchMemberList().Where(a => a.id != 0).ForEach(a =>
				{
					//空じゃない情報だけを表示する
					var obj = listItemTemplate.Instantiate(contentArea.transform);
					obj.SetActive(true);
					var script = obj.GetComponent<CaptainChangeListItem>();
					script.Set(a, a.id == captainId);
					listItem.Add(script);
				});
			}

			// Indexes 0, 2, 4 and so on lose their overlay, so with five rows the first, third and
			// fifth are plain; the count runs across both sections because titles are not in the
			// list.
			listItem
				.ToObservable()
				.Where((_, index) => index % 2 == 0)
				.Subscribe(a => a.BackgroungOverImage.enabled = false);

			// Waits one frame so the new rows are laid out before the scroll is set to 1, which is
			// the top.
			Observable.NextFrame(FrameCountType.Update).Subscribe(_ => {
				scrollRect.verticalNormalizedPosition = 1;
			});

			closeButton.OnOneClick(() => { Close(captainId); });
		}

		public override void OnBackEvent(){
			Close(captainId);
		}

		/// <summary>
		/// Stores the chosen id and closes immediately, so the dialog's result is the new captain.
		/// </summary>
		public void SetNewCaptainId(ulong newCaptainId){
			captainId = newCaptainId;
			Close(newCaptainId);
		}

	}
}
