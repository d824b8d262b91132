/*
 * Sets the local scale each time the base class passes an eased time, interpolating linearly from
 * scaleFrom to scaleTo.
 */
using UnityEngine;

namespace Minerel.GUI
{
    public class AnimScale : AnimDuration
    {
        public Vector3 scaleFrom = new Vector3(1f, 1f, 1f);
        public Vector3 scaleTo = new Vector3(1f, 1f, 1f);

        protected override void UpdateAnimation(float easedTime)
        {
            transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, easedTime);
        }
    }
}
