/*
 * Sets up the ranking match information screen. It gives the fixed ranking-match background and
 * the detail button handler once on Awake, and sets the header title each time the screen is
 * enabled. SetContent keeps the event response for the detail dialog and passes its id on to the
 * announcement scroll.
 */
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match
{
	/// <summary>
	/// ランキングマッチinformationView
	/// </summary>
	public class MatchRankingView : MonoBehaviour
	{
		/// <summary>
		/// 共通見出し
		/// </summary>
		[SerializeField]
		private CommonHeader commonHeader = null;

		/// <summary>
		/// ランキングマッチ共通アニメーション背景
		/// </summary>
		[SerializeField]
		private MatchCommonAnimationBg commonAnimationBg = null;

		/// <summary>
		/// ランキングマッチ予告スクロールバー
		/// </summary>
		[SerializeField]
		private MatchRankingAnnouncementScrollRect scrollRect = null;

		/// <summary>
		/// 予告詳細ボタン
		/// </summary>
		[SerializeField]
		private Button buttonDetail = null;

		/// <summary>
		/// API取得したランキングマッチイベント情報
		/// </summary>
		private RankingEvent rankingEvent;

		private void Awake()
		{
			if (commonAnimationBg == null)
			{
				Debug.LogError("[MatchRankingView.OnEnable] commonAnimationBg is null.");
			}
			else
			{
				// ランキングマッチ固定の「プラットフォームIDとレベルID」で設定
				commonAnimationBg.SetBg(MatchCommon.MatchType.RankingMatch, 0);
			}

			if (buttonDetail == null)
			{
				Debug.LogError("[MatchRankingView.OnEnable] buttonDetail is null.");
			}
			else
			{
				buttonDetail.OnOneClick(() =>
				{
					// The button does nothing until SetContent has stored an event.
					if (rankingEvent != null)
					{
						var argument = new MatchRankingAnnouncementDialog.Argument
						{
							body = rankingEvent.content
						};

						MatchRankingAnnouncementDialog.Open(argument);
					}
				});
			}
		}

		private void OnEnable()
		{
			if (commonHeader == null)
			{
				Debug.LogError("[MatchRankingView.OnEnable] commonHeader is null.");
			}
			else
			{
				commonHeader.SetTitle("MatchRankingName");
			}
		}

		/// <summary>
		/// スクロールに情報をセット
		/// </summary>
		/// <param name="response">COMMON/EVENT_RANKING/INFORMATION のレスポンス</param>
		public void SetContent(RankingEvent response)
		{
			if (response == null)
			{
				Debug.LogError("[MatchRankingView.SetContent] API response is null.");
				return;
			}

			// The event is stored before scrollRect is checked, so the detail dialog still works
			// even if the scroll is missing.
			rankingEvent = response;
			if (scrollRect == null)
			{
				Debug.LogError("[MatchRankingView.SetContent] scrollRect is null.");
				return;
			}

			// The scroll builds its image paths from this id when it loads its items.
			scrollRect.Id = rankingEvent.id;
		}
	}
}
