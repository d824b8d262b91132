/*
 * Keeps a rolling log of the most recent lines of an episode, dropping the oldest entries once
 * more than EpisodeLogMax are held.
 */
using System.Collections.Generic;

using System.Text;

namespace Minerel.Charageki.Data
{
    /// <summary>
    /// エピソード全文のログ
    /// </summary>
    public  class EpisodeLog
    {
        public static readonly int EpisodeLogMax = 50;

        private Queue<string> logs = new Queue<string>();

        public void Enqueue(string log)
        {
            // Each entry gets a trailing newline here, and GetAll adds another through AppendLine,
            // so entries come out separated by a blank line.
            logs.Enqueue(log + "\n");
            Shrink();
        }

        public void Clear()
        {
            logs.Clear();
            logs.TrimExcess();
        }

        public string GetAll()
        {
            StringBuilder builder = new StringBuilder();
            foreach (string log in logs)
            {
                builder.AppendLine(log);
            }

            return builder.ToString();
        }

        private void Shrink()
        {
            // For example, the 51st Enqueue removes the first entry, leaving 50.
            while (logs.Count > EpisodeLogMax)
            {
                logs.Dequeue();
            }
        }
    }
}
