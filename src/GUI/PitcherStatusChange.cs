/*
 * Fills three LevelupField rows with a pitcher's before and after ball speed, accuracy and
 * stamina.
 */
using UnityEngine;

namespace Minerel.GUI
{
    public class PitcherStatusChange : MonoBehaviour
    {
        [SerializeField]
        private LevelupField ballSpeed;
        [SerializeField]
        private LevelupField accuracy;
        [SerializeField]
        private LevelupField stamina;

        public void SetParameter(Model.PitcherStatus before, Model.PitcherStatus after)
        {
            // Only the after speed gets the localized "KPH" unit appended; the before value is a
            // bare number string.
            this.ballSpeed.SetStatus(before.ballSpeed.ToString(), string.Format("{0}" + Localize.I.Get("KPH"), after.ballSpeed));
            this.accuracy.SetStatus(before.accuracy, after.accuracy);
            this.stamina.SetStatus(before.stamina, after.stamina);
        }
    }
}
