using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// 限界突破: the points a character has put into each status past its level curve. Each
    /// point adds the master CharacterExcess value of that status.
    /// </summary>
    public class Excesses
    {
        /// <summary>
        /// Points a character can hold in all: two for each of the four fielder statuses.
        /// </summary>
        public const int MaxCount = 8;

        public int meet;
        public int power;
        public int agility;
        public int defence;
        public int ballSpeed;
        public int accuracy;
        public int stamina;

        public int Count()
        {
            return meet + power + agility + defence + ballSpeed + accuracy + stamina;
        }

        public bool IsMax()
        {
            return Count() >= MaxCount;
        }

        /// <summary>
        /// Points that sameGroupCount same-group materials can still add, up to the max.
        /// </summary>
        public int ExcessableCount(int sameGroupCount)
        {
            var rest = MaxCount - Count();
            if (rest < 0)
                rest = 0;
            return sameGroupCount < rest ? sameGroupCount : rest;
        }

        public string Show()
        {
            return Show(Count());
        }

        /// <summary>
        /// "count/max", e.g. "3/8".
        /// </summary>
        public string Show(int count)
        {
            return string.Format("{0}/{1}", count, MaxCount);
        }

        public Excesses IncrMeet(int n) { var e = Copy(); e.meet += n; return e; }
        public Excesses IncrPower(int n) { var e = Copy(); e.power += n; return e; }
        public Excesses IncrAgility(int n) { var e = Copy(); e.agility += n; return e; }
        public Excesses IncrDefense(int n) { var e = Copy(); e.defence += n; return e; }
        public Excesses IncrBallSpeed(int n) { var e = Copy(); e.ballSpeed += n; return e; }
        public Excesses IncrAccuracy(int n) { var e = Copy(); e.accuracy += n; return e; }
        public Excesses IncrStamina(int n) { var e = Copy(); e.stamina += n; return e; }

        /// <summary>
        /// The level-up request's "excesses": the chosen points by status name.
        /// </summary>
        public Dictionary<string, int> ToParam()
        {
            return new Dictionary<string, int>
            {
                { "meet", meet },
                { "power", power },
                { "agility", agility },
                { "defence", defence },
                { "ballSpeed", ballSpeed },
                { "accuracy", accuracy },
                { "stamina", stamina },
            };
        }

        private Excesses Copy()
        {
            return (Excesses)MemberwiseClone();
        }
    }
}
