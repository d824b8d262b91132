/*
 * Holds apology messages as a list and, from the first read of AsQueue, as a queue copy of it.
 * Later list changes do not reach an existing queue. Has requires apologies to be non-null.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    public class Apologies
    {
        private Queue<Apology> queue;
        public List<Apology> apologies { get; set; }

        public bool Has()
        {
            return apologies.Count > 0;
        }

        public Queue<Apology> AsQueue
        {
            get
            {
                if (queue == null)
                {
                    queue = new Queue<Apology>(apologies);
                }
                return queue;
            }
        }
    }

    public class Apology
    {
        public string title {get;set;}
        public string message {get;set;}
    }
}
