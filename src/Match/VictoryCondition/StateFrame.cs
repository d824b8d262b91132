/*
 * Fills one team's victory-condition panel from a Data object. Show first writes the team name and
 * promotion marker, then builds the content for the condition type, then picks one of three
 * achievement states from the winning-streak counts. The content prefab and its container are
 * chosen by the same index, the integer value of data.conditionType, so the two serialized arrays
 * must be ordered alike. The private helpers skip any unassigned UI reference rather than fail,
 * and they log an error and stop on null input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match.VictoryCondition
{
    public class StateFrame : MonoBehaviour
    {
        /// <summary>
        /// Three display outcomes for the markers. NotDisplay hides both, NotAchievement shows only
        /// notAchievement, and Achievement shows only achievement.
        /// </summary>
        private enum ShowAchievementType
        {
            NotDisplay,
            NotAchievement,
            Achievement
        }

        // ========================
        // SerializeField
        // ========================
        [SerializeField] private Text teamName = null;
        [SerializeField] private GameObject promotion = null;
        [SerializeField] private GameObject achievement = null;
        [SerializeField] private GameObject notAchievement = null;
        /// <summary>
        /// Parallel to stateContentPrefabs: the entry at a condition type's integer value is the
        /// parent for that type's instantiated content.
        /// </summary>
        [SerializeField] private GameObject[] stateContentContainers = null;
        [SerializeField] private GameObject[] stateContentPrefabs = null;

        // ========================
        // Public
        // ========================
        public void Show(Data data)
        {
            if (data == null) { Debug.LogError("data is null"); return; }

            Set(data);
            ShowStateContent(data, stateContentContainers, stateContentPrefabs);
            ShowAchievementType achievementDisplayType = ShowAchievementType.NotAchievement;
            // A reached target gives Achievement, a streak still in progress hides both markers,
            // and no streak at all shows the not-achieved marker. For a target of 3, a current
            // count of 3 or 4 gives Achievement, 1 gives NotDisplay, and 0 gives NotAchievement.
            if (data.conditionState.winningStreakConditionCount <= data.conditionState.winningStreakCurrentCount)
            {
                achievementDisplayType = ShowAchievementType.Achievement;
            }
            else if (0 < data.conditionState.winningStreakCurrentCount)
            {
                achievementDisplayType = ShowAchievementType.NotDisplay;
            }
            ShowAchievement(achievementDisplayType);
        }

        // ========================
        // Private
        // ========================
        private void Set(Data data)
        {
            if (data == null) { Debug.LogError("data is null"); return; }
            if (data.conditionState == null) { Debug.LogError("data.conditionState is null"); return; }

            TeamNameSet(data.teamName);
            PromotionSet(data.isPromotionMatch);
        }

        private void TeamNameSet(string text)
        {
            if (teamName != null)
            {
                teamName.text = text;
            }
        }

        private void PromotionSet(bool isPromotionMatch)
        {
            // This only turns the marker on. When isPromotionMatch is false, the promotion object
            // stays in whatever state the prefab or an earlier call left it.
            if (isPromotionMatch && promotion != null)
            {
                Promotion promotionComponemt = promotion.GetComponent<Promotion>();
                if (promotionComponemt != null)
                {
                    promotionComponemt.Show(promotion);
                }
            }
        }

        private void ShowAchievement(ShowAchievementType achievementDisplayType)
        {
            if (achievementDisplayType == ShowAchievementType.NotAchievement)
            {
                if (achievement != null) { achievement.SetActive(false); }
                if (notAchievement != null) { notAchievement.SetActive(true); }
            }
            else if (achievementDisplayType == ShowAchievementType.Achievement)
            {
                if (achievement != null) { achievement.SetActive(true); }
                if (notAchievement != null) { notAchievement.SetActive(false); }
            }
            else
            {
                if (achievement != null) { achievement.SetActive(false); }
                if (notAchievement != null) { notAchievement.SetActive(false); }
            }
        }

        private static void ShowStateContent(Data data, GameObject[] containers, GameObject[] prefabs)
        {
            if (data == null) { Debug.LogError("data is null"); return; }
            if (containers == null) { Debug.LogError("containers is null"); return; }
            if (prefabs == null) { Debug.LogError("prefabs is null"); return; }

            // The enum value is the array index. For example, a condition type with value 2 uses
            // containers[2] and prefabs[2], and both arrays are bounds-checked before use.
            int index = (int)(data.conditionType);
            if (index >= containers.Length) { Debug.LogError("containers.Length is not enough. containers.Length:" + containers.Length + " index:" + index); return; }
            if (index >= prefabs.Length) { Debug.LogError("prefabs.Length is not enough. prefabs.Length:" + prefabs.Length + " index:" + index); return; }
            if (containers[index] == null) { Debug.LogError("containers [index] is null. index:" + index); return; }

            GameObject content = GameObjectUtil.Instantiate(
                prefabs[index],
                containers[index].transform
            );
            if (content == null) { Debug.LogError("prefab is null"); return; }
            
            // The instantiated prefab receives the full data through IStateContent. A prefab
            // without that component is placed but never filled.
            IStateContent stateContentComponent = content.GetComponent<IStateContent>();
            if (stateContentComponent != null)
            {
                stateContentComponent.Show(data);
            }
        }
    }
}
