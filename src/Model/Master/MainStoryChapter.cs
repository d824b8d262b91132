/*
 * Serializable chapter row keyed by id, with a chapterNumber and a separate priority; nothing here
 * sorts by either.
 */
using System;



namespace Minerel.Model.Master
{
    [Serializable]
    public class MainStoryChapter : IMasterRecordKey
    {
        public int id;
        public string title;
        public int chapterNumber;
        public int priority;

        public MainStoryChapter()
        {
        }

        public int RecordKey => this.id;
    }
}
