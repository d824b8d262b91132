/*
 * Wires the result screen's "next" button. Set validates the argument and builds both the
 * story-return intent and a per-match-type action table up front. It registers a one-click handler
 * that calls NextMatch, and sets the label through ButtonNextText. NextMatch checks the match type
 * against the table and passes the release episode ids, the event id, the intent and the chosen
 * action to RewardStory.Story. The static helpers take only the argument, so other code can reuse
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Minerel.GUI;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// ボタン次へのUIロジック
	/// </summary>
	public class ButtonNext : ButtonCommon
	{
		[NotNull]
		[SerializeField]
		private ButtonNextText buttonNextText;

		private void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		/// <summary>
		/// 初期設定
		/// </summary>
		/// <param name="argument"></param>
		public void Set(MatchResultScene.Argument argument)
		{
			if (argument == null)
			{
				Debug.LogError("argument is null");
				return;
			}

			if (argument.result == null)
			{
				Debug.LogError("argument.result is null");
				return;
			}

			// A missing button is logged but does not return, so the label is still set below.
			if (button == null)
			{
				Debug.LogError("button is null");
			}
			else
			{
				// Both destinations are built now from the argument, so the click handler uses
				// these prebuilt values.
				var storyBack = GetStoryBack(argument);
				var noStoryActions = GetNoStoryActions(argument);
				button.OnOneClick(() => NextMatch(argument, storyBack, noStoryActions));
			}

			// A failure while setting the label is logged and swallowed, so it never escapes Set
			// after the click handler is registered.
			try
			{
				buttonNextText.SetText(argument.matchType);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// シーン戻る設定取得
		/// </summary>
		/// <param name="argument"></param>
		/// <returns>戻り先シーンのIntent</returns>
		public static Intent GetStoryBack(MatchResultScene.Argument argument)
		{
			// Copies matchType, eventId and rankingId, so the match top scene reopens in the same
			// match context.
			var nextMatchArgument = new MatchTopScene.Argument
			{
				matchType = argument.matchType,
				eventId = argument.eventId,
				rankingId = argument.rankingId,
			};
			return MatchTopScene.CreateIntent(nextMatchArgument);
		}

		/// <summary>
		/// 次へシーン設定取得
		/// </summary>
		/// <param name="argument"></param>
		/// <returns>試合種別ごとの次へ進むアクション</returns>
		public static Dictionary<MatchCommon.MatchType, Action> GetNoStoryActions(MatchResultScene.Argument argument)
		{
			var nextMatchArgument = new MatchTopScene.Argument
			{
				matchType = argument.matchType,
				eventId = argument.eventId,
				rankingId = argument.rankingId,
			};

			// Only three match types have entries. Cinderella and event matches return to the
			// match top scene, and ranking matches go to the ranking top for argument.rankingId.
			return new Dictionary<MatchCommon.MatchType, Action>()
			{
				{
					MatchCommon.MatchType.CinderellaMatch, 
					() => MatchTopScene.ChangeScene(nextMatchArgument)
				},
				{
					MatchCommon.MatchType.EventMatch,
					() => MatchTopScene.ChangeScene(nextMatchArgument)
				},
				{
					MatchCommon.MatchType.RankingMatch,
					() => RankingTopScene.ChangeScene(argument.rankingId)
				}
			};
		}

		/// <summary>
		/// 次の試合へ
		/// </summary>
		/// <param name="argument"></param>
		/// <param name="storyBack"></param>
		public static void NextMatch(MatchResultScene.Argument argument,
			Intent storyBack,
			Dictionary<MatchCommon.MatchType, Action> noStoryActions)
		{
			if (argument.result == null)
			{
				Debug.LogError("argument.result is null");
				return;
			}

			// Any other match type is logged, and the click does nothing.
			if (!noStoryActions.ContainsKey(argument.matchType))
			{
				Debug.LogError($"Wrong matchType, matchType: {argument.matchType}");
				return;
			}

			RewardStory.Story(
				argument.result.releaseEpisodeIds,
				argument.eventId,
				storyBack,
				noStoryActions[argument.matchType]
			);
		}
	}
}
