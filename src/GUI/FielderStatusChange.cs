/*
 * Fills four LevelupField rows with a fielder's before and after values for meet, power, agility
 * and defence, pairing each field of the two FielderStatus objects; both arguments are
 * dereferenced unconditionally.
 */
using UnityEngine;

namespace Minerel.GUI
{
    public class FielderStatusChange : MonoBehaviour
    {
        [SerializeField]
        private LevelupField meet;
        [SerializeField]
        private LevelupField power;
        [SerializeField]
        private LevelupField agility;
        [SerializeField]
        private LevelupField defence;

        public void SetParameter(Model.FielderStatus before, Model.FielderStatus after)
        {
            this.meet.SetStatus(before.meet, after.meet);
            this.power.SetStatus(before.power, after.power);
            this.agility.SetStatus(before.agility, after.agility);
            this.defence.SetStatus(before.defence, after.defence);
        }
    }
}
