/*
 * Drives the seven stat buttons used to choose excess points for a character.
 * ExcessConfirmDialogButtons owns the running selection. Its Start wires each button's click to
 * add one point to the matching stat. ShowButtons pushes the master bonus values and the
 * character's current counts into the buttons, and ShowCurrentExcesses pushes the selection so
 * each button redraws its count label. Each ExcessStatusButton allows clicks only while its master
 * bonus is positive and current plus selected points stay under two. Clicks change only the
 * selection, so the owner must call ShowCurrentExcesses and the Toggle methods afterward to
 * refresh labels and enabled state.
 */
using UniRx;
using UnityEngine;
using Minerel.GUI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;


namespace Minerel.Scene
{
    [Serializable]
    public class ExcessConfirmDialogButtons
    {
        /// <summary>
        /// Running selection of points per stat. Each click replaces it with the value returned by
        /// the matching Incr call.
        /// </summary>
        public Excesses selected;

        [SerializeField]
        private ExcessStatusButton meetButton;
        [SerializeField]
        private ExcessStatusButton agilityButton;
        [SerializeField]
        private ExcessStatusButton ballSpeedButton;
        [SerializeField]
        private ExcessStatusButton staminaButton;
        [SerializeField]
        private ExcessStatusButton powerButton;
        [SerializeField]
        private ExcessStatusButton defenseButton;
        [SerializeField]
        private ExcessStatusButton accuracyButton;

        /// <summary>
        /// Resets the selection by replacing it with a newly constructed Excesses.
        /// </summary>
        public void Clear()
        {
            selected = new Excesses();
        }

        /// <summary>
        /// The class is not a MonoBehaviour, so Unity does not call this Start. Its owner has to
        /// call it once to hook up the clicks.
        /// </summary>
        public void Start()
        {
            this.meetButton.OnOneClick = () =>
            {
                selected = selected.IncrMeet(1);
            };

            this.agilityButton.OnOneClick = () =>
            {
                selected = selected.IncrAgility(1);
            };

            this.powerButton.OnOneClick = () =>
            {
                selected = selected.IncrPower(1);
            };

            this.defenseButton.OnOneClick = () =>
            {
                selected = selected.IncrDefense(1);
            };

            this.ballSpeedButton.OnOneClick = () =>
            {
                selected = selected.IncrBallSpeed(1);
            };

            this.accuracyButton.OnOneClick = () =>
            {
                selected = selected.IncrAccuracy(1);
            };

            this.staminaButton.OnOneClick = () =>
            {
                selected = selected.IncrStamina(1);
            };
        }

        /// <summary>
        /// Sets each button's master bonus and current count. CurrentExcessCount must be assigned
        /// before SelectedExcessCount, because that setter reads it to build the label, so call
        /// this before ShowCurrentExcesses.
        /// </summary>
        public void ShowButtons(Excesses excess, CharacterExcess master)
        {
            this.meetButton.ExcessValue = master.meet;
            this.agilityButton.ExcessValue = master.agility;
            this.powerButton.ExcessValue = master.power;
            this.defenseButton.ExcessValue = master.defence;
            this.ballSpeedButton.ExcessValue = master.ballSpeed;
            this.accuracyButton.ExcessValue = master.accuracy;
            this.staminaButton.ExcessValue = master.stamina;

            this.meetButton.CurrentExcessCount = excess.meet;
            this.agilityButton.CurrentExcessCount = excess.agility;
            this.powerButton.CurrentExcessCount = excess.power;
            this.defenseButton.CurrentExcessCount = excess.defence;
            this.ballSpeedButton.CurrentExcessCount = excess.ballSpeed;
            this.accuracyButton.CurrentExcessCount = excess.accuracy;
            this.staminaButton.CurrentExcessCount = excess.stamina;
        }


        public void ShowCurrentExcesses()
        {
            this.meetButton.SelectedExcessCount = selected.meet;
            this.agilityButton.SelectedExcessCount = selected.agility;
            this.powerButton.SelectedExcessCount = selected.power;
            this.defenseButton.SelectedExcessCount = selected.defence;
            this.ballSpeedButton.SelectedExcessCount = selected.ballSpeed;
            this.accuracyButton.SelectedExcessCount = selected.accuracy;
            this.staminaButton.SelectedExcessCount = selected.stamina;
        }

        /// <summary>
        /// Shows or hides the three pitcher-only buttons; the four fielder buttons are not touched.
        /// </summary>
        public void SetActivePitcherExcessButtons(bool isActive)
        {
            ballSpeedButton.gameObject.SetActive(isActive);
            accuracyButton.gameObject.SetActive(isActive);
            staminaButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// ToggleEnable still applies each button's own limits, so passing true does not enable a
        /// button whose bonus is zero or whose count is full.
        /// </summary>
        public void ToggleFielderExcessButtons(bool isEnable)
        {
            this.meetButton.ToggleEnable(isEnable);
            this.agilityButton.ToggleEnable(isEnable);
            this.powerButton.ToggleEnable(isEnable);
            this.defenseButton.ToggleEnable(isEnable);
        }

        public void TogglePitcherExcessButtons(bool isEnable)
        {
            this.ballSpeedButton.ToggleEnable(isEnable);
            this.accuracyButton.ToggleEnable(isEnable);
            this.staminaButton.ToggleEnable(isEnable);
        }
    }

    /// <summary>
    /// One stat button. It shows the master bonus as "+N" in both its on and off texts, shows the
    /// owned or owned-plus-selected count out of MaxExcessCount, and forwards clicks to OnOneClick.
    /// </summary>
    public class ExcessStatusButton : MonoBehaviour
    {
        /// <summary>
        /// Cap on points one stat can hold, counting points already owned plus points being
        /// selected.
        /// </summary>
        private const int MaxExcessCount = 2;

        [SerializeField]
        private Text onValue;
        [SerializeField]
        private Text offValue;
        [SerializeField]
        private Text excessPerMax;
        [SerializeField]
        private OmniButton omniButton;
        [SerializeField]
        private Button okButton;

        /// <summary>
        /// Set only through ExcessValue; ToggleEnable requires it to be above zero.
        /// </summary>
        private int excessValue;

        /// <summary>
        /// Set only through SelectedExcessCount and read by ToggleEnable.
        /// </summary>
        private int selectedExcessCount;

        /// <summary>
        /// Color code shared by all buttons. It is resolved once by whichever button's Start runs
        /// first and used to tint the count while points are selected.
        /// </summary>
        private static string pink;

        public int ExcessValue
        {
            set
            {
                this.excessValue = value;
                this.onValue.text = ExcessMasterValueString(value);
                this.offValue.text = ExcessMasterValueString(value);
            }
        }

        public int CurrentExcessCount { get; set; }

        /// <summary>
        /// Write-only. The label is rebuilt from CurrentExcessCount on each assignment, so a later
        /// change to CurrentExcessCount is not shown until this is set again.
        /// </summary>
        public int SelectedExcessCount
        {
            set
            {
                this.excessPerMax.text = ExcessString(this.CurrentExcessCount, value);
                this.selectedExcessCount = value;
            }
        }

        public System.Action OnOneClick { get; set; }

        public void Start()
        {
            if (pink == null)
            {
                pink = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(TextSetting.FontColor.Pink).color);
            }

            // OnOneClick is read at click time, so it may be assigned before or after Start runs.
            okButton.OnOneClick(() =>
            {
                if (this.OnOneClick != null)
                {
                    this.OnOneClick();
                }
            });
        }

        public void ToggleEnable(bool isEnable)
        {
            // Example: bonus 3, current 1, selected 0 gives 1 < 2, so the button is enabled. One
            // more selection gives 2, which is not below 2, so it is disabled. The visual toggle
            // and the Button component follow the same flag.
            var enable =
                isEnable &&
                this.excessValue> 0 &&
                this.CurrentExcessCount + this.selectedExcessCount < MaxExcessCount;

            this.omniButton.SwitchToggle(enable);
            this.okButton.enabled = enable;
        }

        private static string ExcessMasterValueString(int value)
        {
            return "+" + value;
        }

        /// <summary>
        /// Examples: current 1 and selected 0 give "1/2". Current 1 and selected 1 give the sum 2
        /// wrapped in the pink color tag, followed by "/2".
        /// </summary>
        private static string ExcessString(int current, int selected)
        {
            var currentString = current.ToString();
            if (selected > 0) {
                currentString = string.Format("<color={0}>{1}</color>", pink, current + selected);
            }
            return string.Format("{0}/{1}", currentString, MaxExcessCount);
        }
    }
}
