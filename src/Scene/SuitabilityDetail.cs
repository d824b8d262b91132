/*
 * Fills a character growth panel: level, excess count, experience progress within the current
 * level, the remaining experience text and one sprite per talent-applied potential. The pitcher
 * potentials group is shown only for pitchers.
 */
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
    public class SuitabilityDetail : MonoBehaviour
    {
        [SerializeField]
        private Text level;
        [SerializeField]
        private Text excessCount;
        [SerializeField]
        private ProgressBar expProgressBar;
        [SerializeField]
        private Text exptext;
        [SerializeField]
        private Image throwing;
        [SerializeField]
        private Image baseRunning;
        [SerializeField]
        private Image baseStealing;
        [SerializeField]
        private Image leadership;
        [SerializeField]
        private Image resiliency;
        [SerializeField]
        private Image stretch;
        [SerializeField]
        private Image sharpness;
        [SerializeField]
        private Image quick;
        [SerializeField]
        private Image luck;
        [SerializeField]
        private Image durability;
        [SerializeField]
        private Image willPower;
        [SerializeField]
        private Image intelligence;
        [SerializeField]
        private GameObject pitcherPotentialsGroup;

        public Character Model { get; set; }

        public void Set(Character charaModel)
        {
            Model = charaModel;
            level.text = Model.level.ToString();
            // The bar spans the experience between the current and next level totals, and its
            // value is the experience gained since the current level's total. Example: totals of
            // 100 at level 5 and 160 at level 6 with exp 130 give a max of 60 and a value of 30.
            expProgressBar.SetMaxValue(Model.GetTotalExpLevelAt(Model.level + 1) - Model.GetTotalExpLevelAt(Model.level));
            expProgressBar.SetCurrentValue(Model.exp - Model.GetTotalExpLevelAt(Model.level));
            // The text shows the experience still needed for the next level, 30 in the example
            // above, and 0 at max level.
            exptext.text = Localize.I.Format("ExpFormat", Model.IsMaxLevel() ? 0 :Model.GetTotalExpLevelAt(Model.level + 1) - Model.exp);
            this.excessCount.text = charaModel.excesses.Show();

            // Potentials are read with talents applied, as PitcherDetail does for pitching stats,
            // and each value is turned into a sprite by GetSprite.
            var potentials = this.Model.GetTalentAppliedPotential();
            throwing.sprite = potentials.Throwing.GetSprite();
            baseRunning.sprite = potentials.BaseRunning.GetSprite();
            baseStealing.sprite = potentials.BaseStealing.GetSprite();
            leadership.sprite = potentials.Leadership.GetSprite();
            resiliency.sprite = potentials.Resiliency.GetSprite();
            stretch.sprite = potentials.Stretch.GetSprite();
            sharpness.sprite = potentials.Sharpness.GetSprite();
            quick.sprite = potentials.Quick.GetSprite();
            luck.sprite = potentials.Lucky.GetSprite();
            durability.sprite = potentials.Durability.GetSprite();
            willPower.sprite = potentials.Willpower.GetSprite();
            intelligence.sprite = potentials.Intelligence.GetSprite();
            // The group is toggled on every call, so a reused panel hides it again for
            // non-pitchers.
            pitcherPotentialsGroup.gameObject.SetActive(charaModel.IsPitcher());
        }
    }
}
