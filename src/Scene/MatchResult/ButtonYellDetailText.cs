/*
 * Picks the button's localization key by casting matchType to an index into keys: 0 selects the
 * yell-detail text and 1 the event-evaluate text. Any other value is logged and leaves the text
 * unchanged.
 */
using UnityEngine;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	public class ButtonYellDetailText : MatchResultLocalizeText
	{
		string[] keys = new string[] {
			"MatchResultDropRewardButtonYellDetail",
			"MatchResultDropRewardButtonEventEvaluate",
		};

		public void SetText(MatchCommon.MatchType matchType)
		{
			int index = (int)matchType;
			if (index < 0 || keys.Length <= index)
			{
				Debug.LogError("matchType is wrong: " + matchType.ToString());
				return;
			}

			SetLocalizeTextKey(keys[index]);
		}
	}
}
