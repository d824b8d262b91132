/*
 * Holds fast-forward state: whether a fast-forward is in progress, and a speed level that the
 * property setter keeps within SpeedMin to SpeedMax.
 */
using System;

namespace Minerel.Charageki.Data
{
    public  class FastForwardStatus
    {
        public const int SpeedMin = 0;
        public const int SpeedMax = 2;

        private int speed;

        public FastForwardStatus()
        {
            IsInProcess = false;
            Speed = FastForwardStatus.SpeedMin;
        }

        /// <summary>
        /// 早送り処理中
        /// </summary>
        public bool IsInProcess { get; set; }
        public int Speed
        {
            get { return speed; }
            set { speed = Range(value); }
        }

        /// <summary>
        /// Values from SpeedMin to SpeedMax pass through unchanged, and anything below SpeedMin
        /// becomes SpeedMin, e.g. -1 gives 0.
        /// </summary>
        private int Range(int value)
        {
            if (value < SpeedMin)
            {
                return SpeedMin;
            }
            else if (value > SpeedMax)
            {
                return SpeedMin;
            }
            else
            {
                return value;
            }
        }
    }
}
