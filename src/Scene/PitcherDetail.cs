/*
 * Shows a character's talent-applied pitching speed, control and stamina as text; Set stores the
 * character and fills the three labels only for pitchers.
 */
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
    public class PitcherDetail : MonoBehaviour
    {
        [SerializeField] Text speed;
        [SerializeField] Text controll;
        [SerializeField] Text stamina;

        public Character Model { get; set; }

        public void Set(Character charaModel)
        {
            Model = charaModel;
            // Model is stored even for non-pitchers, but the labels then keep whatever they showed
            // before.
            if(!Model.IsPitcher())
            {
                return;
            }

            var potentialValue = charaModel.GetTalentAppliedPitcherStatus();
            speed.text = potentialValue.ballSpeed.ToString();
            controll.text =potentialValue.accuracy.ToString();
            stamina.text = potentialValue.stamina.ToString();
        }
    }
}
