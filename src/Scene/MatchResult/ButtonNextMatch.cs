/*
 * Sets up the next-match button on the result screen. A click offers any newly released story
 * episodes through RewardStory.Story. Viewing a story returns to the match top screen through a
 * prepared intent; with no story shown, the button goes straight to the match top screen for the
 * same event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	public class ButtonNextMatch : ButtonCommon
	{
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

			if (this.button == null)
			{
				Debug.LogError("button is null");
				return;
			}

			var eventMatchArgument = new MatchTopScene.Argument();
			eventMatchArgument.backEventId = argument.eventId;
			// The intent is built when Set runs, not on click. It carries backEventId so the story
			// screen can navigate back to the match top screen.
			var matchTopIntent = SceneBase<MatchTopScene, MatchTopScene.Argument>.CreateIntent(eventMatchArgument, SceneOption.None);

			Action actionNoStory = () => {
				MatchTopScene.ChangeScene(argument.eventId);
			};

			this.button.OnOneClick(() => {
				RewardStory.Story(argument.result.releaseEpisodeIds, argument.eventId, matchTopIntent, actionNoStory);
			});
		}
	}
}
