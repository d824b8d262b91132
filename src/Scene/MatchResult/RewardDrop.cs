/*
 * Fills the drop-reward panel of the result screen and controls its buttons. SetDropReward checks
 * the result data, places one icon per reward at the preset positions, then hands the same
 * argument to the yell-detail, team-improve and next-match buttons and labels the non-interactable
 * yell-detail text. SetActiveButtonGroup switches between the interactive button group and its
 * non-interactable copy, so only one of the two is visible at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene.MatchResult
{
    public class RewardDrop : MonoBehaviour
    {
        [SerializeField] private MatchResultScene matchResultScene = null;
        [SerializeField] private GameObject prefabGiftableObjectIcon = null;
        [SerializeField] private GameObject gameObjectDropReward = null;
        [SerializeField] private GameObject[] dropItemPositions = null;
        [SerializeField] private GameObject buttonGroup = null;
        [SerializeField] private GameObject buttonGroupNotInteractable = null;
        [SerializeField] private ButtonYellDetail buttonYellDetail = null;
        [SerializeField] private ButtonTeamImprove buttonTeamImprove = null;
        [SerializeField] private ButtonNextMatch buttonNextMatch = null;
        [SerializeField] private ButtonYellDetailText buttonYellDetailTextNotInteractable = null;

        public void ShowDropReward(bool value)
        {
            if (this.gameObjectDropReward == null)
            {
                Debug.LogError("gameObjectDropReward is null");
            }
            else
            {
                this.gameObjectDropReward.SetActive(value);
            }
        }

        public void SetDropReward(MatchResultScene.Argument argument)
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

            if (argument.result.dropRewards == null)
            {
                Debug.LogError("argument.result.dropRewards is null");
                return;
            }

            // Checked here because the team-improve and next-match click handlers pass
            // releaseEpisodeIds to RewardStory.Story.
            if (argument.result.releaseEpisodeIds == null)
            {
                Debug.LogError("argument.result.releaseEpisodeIds is null");
                return;
            }

            SetRewardIcon(argument.result.dropRewards, this.dropItemPositions);
            // Each button validates the argument again; team-improve also hides itself unless the
            // match was lost.
            this.buttonYellDetail.Set(argument);
            this.buttonTeamImprove.Set(argument);
            this.buttonNextMatch.Set(argument);

            if (this.buttonYellDetailTextNotInteractable == null)
            {
                Debug.LogError("buttonYellDetailTextNotInteractable is null");
                return;
            }

            this.buttonYellDetailTextNotInteractable.SetText(argument.matchType);
        }

        /// <summary>
        /// Fills positions in order, one reward each, stopping at the first null position or when
        /// rewards run out. Example: three rewards and five positions fill positions 0 to 2, and
        /// rewards beyond the position count are not shown. With no rewards the loop breaks before
        /// the modulo, so it never divides by zero.
        /// </summary>
        private void SetRewardIcon(List<MatchReward> rewards, GameObject[] positions)
        {
            if (positions == null)
            {
                Debug.LogError("positions is null");
                return;
            }

            if (this.prefabGiftableObjectIcon == null)
            {
                Debug.LogError("prefabGiftableObjectIcon is null");
                return;
            }

            if (rewards == null)
            {
                Debug.LogError("rewards is null");
                return;
            }

            var rewardCount = rewards.Count;
            var dropCount = 0;
            foreach (var position in positions)
            {
                if (position == null || rewardCount <= dropCount)
                {
                    break;
                }

                // dropCount is always below rewardCount here, so the index is just dropCount.
                var reward = rewards[dropCount % rewardCount];
                // Each icon is created under its position and activated only after it is set up.
                var go = GameObjectUtil.Instantiate(this.prefabGiftableObjectIcon, position.transform);
                go.GetComponent<GiftableObjectIcon>().Set(reward.giftableType, reward.giftableId, reward.quantity);
                go.SetActive(true);

                dropCount++;
            }

        }

        /// <summary>
        /// Sets Interactable on each button that is present, so a missing one is logged and the
        /// others still change.
        /// </summary>
        public void SetActiveButtonGroup(bool isActive)
        {
            if (this.buttonYellDetail == null)
            {
                Debug.LogError("buttonYellDetail is null");
            }
            else
            {
                this.buttonYellDetail.Interactable = isActive;
            }

            if (this.buttonTeamImprove == null)
            {
                Debug.LogError("buttonTeamImprove is null");
            }
            else
            {
                this.buttonTeamImprove.Interactable = isActive;
            }

            if (this.buttonNextMatch == null)
            {
                Debug.LogError("buttonNextMatch is null");
            }
            else
            {
                this.buttonNextMatch.Interactable = isActive;
            }
            
            this.buttonGroup.SetActive(isActive);
            this.buttonGroupNotInteractable.SetActive(!isActive);
        }

    }
}
