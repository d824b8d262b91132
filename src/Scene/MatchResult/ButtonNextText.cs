/*
 * Sets the button label by giving the LocalizeText component on the same GameObject a key chosen
 * by match type. Cinderella and event matches share the "next match" key, and ranking matches use
 * the ranking key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Minerel.GUI;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 次の試合に移動ボタンのテキスト表記ロジック
	/// </summary>
	[RequireComponent(typeof(LocalizeText))]
	public class ButtonNextText : MonoBehaviour
	{
		[NotNull]
		Dictionary<MatchCommon.MatchType, string> localizeKeys = new Dictionary<MatchCommon.MatchType, string>
		{
			{MatchCommon.MatchType.CinderellaMatch, "MatchResultDropRewardButtonNextMatch"},
			{MatchCommon.MatchType.EventMatch, "MatchResultDropRewardButtonNextMatch"},
			{MatchCommon.MatchType.RankingMatch, "MatchResultDropRewardButtonNextRanking"},
		};

		private void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void SetText(MatchCommon.MatchType matchType)
		{
			try
			{
				// An unmapped match type makes the indexer throw KeyNotFoundException. It is
				// logged together with the type, and the label keeps its previous key.
				GetComponent<LocalizeText>().SetKey(localizeKeys[matchType]);
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogException(e);
				Debug.LogError($"Wrong matchType: {matchType}");
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
