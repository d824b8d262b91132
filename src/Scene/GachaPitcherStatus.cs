/*
 * Writes a pitcher's ball speed, accuracy and stamina into three text fields from the character's
 * PitcherStatus.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class GachaPitcherStatus : MonoBehaviour
    {
        [SerializeField]
        private Text ballSpeed;

        [SerializeField]
        private Text accuracy;

        [SerializeField]
        private Text stamina;

        public void SetCharacter(Character character)
        {
            // A null or non-pitcher character returns early and leaves the previous texts on
            // screen.
            if (character == null || !character.IsPitcher())
            {
                return;
            }
            ballSpeed.text = character.PitcherStatus.ballSpeed.ToString();
            accuracy.text = character.PitcherStatus.accuracy.ToString();
            stamina.text = character.PitcherStatus.stamina.ToString();
        }
    }
}
