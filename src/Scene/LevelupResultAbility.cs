/*
 * Shows before and after rank images for a character's potential abilities, with eight fielder
 * entries and four pitcher entries. The Before methods pass the same potential as both values, so
 * each entry shows an unchanged rank. TogglePitcher shows or hides separate area objects for the
 * four pitcher entries, apart from the content objects that AfterPitcher activates.
 */
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
    public class LevelupResultAbility : MonoBehaviour
    {
        [SerializeField]
        LevelupResultAbilityContent throwing;
        [SerializeField]
        LevelupResultAbilityContent baseRunning;
        [SerializeField]
        LevelupResultAbilityContent resilency;
        [SerializeField]
        LevelupResultAbilityContent sharpness;
        [SerializeField]
        LevelupResultAbilityContent lucky;
        [SerializeField]
        LevelupResultAbilityContent willpower;
        [SerializeField]
        LevelupResultAbilityContent baseStealing;
        [SerializeField]
        LevelupResultAbilityContent durability;
        [SerializeField]
        LevelupResultAbilityContent quick;
        [SerializeField]
        LevelupResultAbilityContent stretch;
        [SerializeField]
        LevelupResultAbilityContent leadership;
        [SerializeField]
        LevelupResultAbilityContent intelligence;
        [SerializeField]
        GameObject resilencyArea;
        [SerializeField]
        GameObject sharpnessArea;
        [SerializeField]
        GameObject stretchArea;
        [SerializeField]
        GameObject quickArea;

        /// <summary>
        /// Reuses AfterFielder with identical potentials to show the current ranks only.
        /// </summary>
        public void BeforeFielder(Potential before)
        {
            AfterFielder(before, before);
        }

        public void BeforePitcher(Potential before)
        {
            AfterPitcher(before, before);
        }

        /// <summary>
        /// Sets the rank pair and activates each of the eight fielder entries; it does not touch
        /// the pitcher entries.
        /// </summary>
        public void AfterFielder(Potential before, Potential after)
        {
            throwing.gameObject.SetActive(true);
            throwing.SetRankImage(before.Throwing, after.Throwing);
            baseRunning.SetRankImage(before.BaseRunning, after.BaseRunning);
            baseRunning.gameObject.SetActive(true);
            baseStealing.SetRankImage(before.BaseStealing, after.BaseStealing);
            baseStealing.gameObject.SetActive(true);
            lucky.SetRankImage(before.Lucky, after.Lucky);
            lucky.gameObject.SetActive(true);
            willpower.SetRankImage(before.Willpower, after.Willpower);
            willpower.gameObject.SetActive(true);
            leadership.SetRankImage(before.Leadership, after.Leadership);
            leadership.gameObject.SetActive(true);
            durability.SetRankImage(before.Durability, after.Durability);
            durability.gameObject.SetActive(true);
            intelligence.SetRankImage(before.Intelligence, after.Intelligence);
            intelligence.gameObject.SetActive(true);
        }

        /// <summary>
        /// Covers only the four pitcher abilities; whether their areas are visible is set by
        /// TogglePitcher.
        /// </summary>
        public void AfterPitcher(Potential before, Potential after)
        {
            resilency.SetRankImage(before.Resiliency, after.Resiliency);
            resilency.gameObject.SetActive(true);
            sharpness.SetRankImage(before.Sharpness, after.Sharpness);
            sharpness.gameObject.SetActive(true);
            stretch.SetRankImage(before.Stretch, after.Stretch);
            stretch.gameObject.SetActive(true);
            quick.SetRankImage(before.Quick, after.Quick);
            quick.gameObject.SetActive(true);
        }

        /// <summary>
        /// Controls the pitcher areas only; the fielder entries are unaffected.
        /// </summary>
        public void TogglePitcher(bool isPitcher)
        {
            resilencyArea.SetActive(isPitcher);
            sharpnessArea.SetActive(isPitcher);
            stretchArea.SetActive(isPitcher);
            quickArea.SetActive(isPitcher);
        }
    }
}
