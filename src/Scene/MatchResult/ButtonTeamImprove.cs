/*
 * Shows the team-improve button only after a lost match, and on click routes through
 * RewardStory.Story to the character menu scene. Defeat is computed from the inning scores and
 * batting order, and it sets the visibility of both the button and its non-interactable image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
    public class ButtonTeamImprove : ButtonCommon
    {
        [SerializeField] private Image buttonNotInteractable;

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

            var isDefeat = MatchCommon.IsDefeat(argument.inningScores, argument.bat1st);

            this.button.gameObject.SetActive(isDefeat);

            if (this.buttonNotInteractable == null)
            {
                Debug.LogError("buttonNotInteractable is null");
            }
            else
            {
                this.buttonNotInteractable.gameObject.SetActive(isDefeat);
            }

            // After a win or draw no click handler is registered here; the button is only hidden
            // by the SetActive call above.
            if (isDefeat)
            {
                // チーム強化での負けの場合の処理

                var teamMenuIntent = SceneBase<CharacterMenuScene>.CreateIntent(SceneOption.None);

                Action actionNoStory = () =>
                {
                    // ドリーム選手一覧画面へ遷移
                    SceneBase<CharacterMenuScene>.ChangeScene(SceneOption.None);
                };

                this.button.OnOneClick(() => {
                    RewardStory.Story(argument.result.releaseEpisodeIds, argument.eventId, teamMenuIntent, actionNoStory);
                });
            }

        }

    }

}
