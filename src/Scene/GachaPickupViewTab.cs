/*
 * Switches the pickup view between its skill and cinderella tabs and passes the shown character to
 * both tab views. Every enable returns to the skill tab. The buttons registered in Start switch
 * tabs, and SwithTab keeps the two toggles and the two views mutually exclusive.
 */
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class GachaPickupViewTab : MonoBehaviour
    {
        [SerializeField]
        private OmniButton skillOmniButton;

        [SerializeField]
        private OmniButton cinderellaOmniButton;

        [SerializeField]
        private Button skillButton;

        [SerializeField]
        private Button cinderellaButton;

        [SerializeField]
        private GachaPickupViewSkillTab skillView;

        [SerializeField]
        private GachaPickupViewCinderellaTab cinderellaView;

        private void Start()
        {
            skillButton.OnOneClick(delegate
            {
                SwithTab(true);
            });
            cinderellaButton.OnOneClick(delegate
            {
                SwithTab(false);
            });
        }

        private void OnEnable()
        {
            SwithTab(true);
        }

        /// <summary>
        /// Both views receive the character even while one is hidden, so switching tabs needs no
        /// new data.
        /// </summary>
        public void SetCharacter(Character character)
        {
            skillView.SetCharacter(character);
            cinderellaView.SetCharacter(character);
        }

        private void SwithTab(bool skillActive)
        {
            skillOmniButton.SwitchToggle(skillActive);
            cinderellaOmniButton.SwitchToggle(!skillActive);
            skillView.gameObject.SetActive(skillActive);
            cinderellaView.gameObject.SetActive(!skillActive);
        }
    }
}
