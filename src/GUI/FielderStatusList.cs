/*
 * Shows a character's four fielder stats as progress bars, each scaled against the shared
 * statusMaxGauge setting.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.Scene;

namespace Minerel.GUI
{
    public class FielderStatusList : MonoBehaviour
    {
        [SerializeField] private CharacterProgressBar meetProgressBar;
        [SerializeField] private CharacterProgressBar powerProgressBar;
        [SerializeField] private CharacterProgressBar agilityProgressBar;
        [SerializeField] private CharacterProgressBar defenceProgressBar;

        private int teamSkillAddMeet;
        private int teamSkillAddPower;
        private int teamSkillAddSpeed;
        private int teamSkillAddDefence;

        public void SetCharacter(Character character)
        {
            // Meet, power, agility and defence all use the same maximum, so bar lengths can be
            // compared across stats; the values come straight from character.FielderStatus.
            FielderStatus status = character.FielderStatus;
            meetProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, status.meet);
            powerProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, status.power);
            agilityProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, status.agility);
            defenceProgressBar.SetValue(CharacterProgressBarSetting.I.statusMaxGauge, status.defence);
        }
    }
}
