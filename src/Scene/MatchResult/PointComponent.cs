/*
 * Writes the match's club budget and character experience rewards into two text labels. A missing
 * label is logged and skipped without blocking the other; a null argument stops the method before
 * either label is touched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
    public class PointComponent : MonoBehaviour
    {
        [SerializeField] private Text textRewardClubBudget = null;
        [SerializeField] private Text textRewardExperience = null;

        public void ShowReward(MatchResultScene.Argument argument)
        {
            if (argument == null)
            {
                Debug.LogError("argument is null");
                return;
            }

            if (this.textRewardClubBudget == null)
            {
                Debug.LogError("textRewardClubBudget is null");
            }
            else
            {
                this.textRewardClubBudget.text = argument.result.gainClubBudget.ToString();
            }

            if (this.textRewardExperience == null)
            {
                Debug.LogError("textRewardExperience is null");
            }
            else
            {
                this.textRewardExperience.text = argument.result.gainCharacterExp.ToString();
            }
        }

    }
}
