/*
 * Serializable tutorial tip row keyed by id that pairs an imageId with description text.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class TutorialTip : IMasterRecordKey
    {
        public int id;
        public int imageId;
        public string description;

        public TutorialTip()
        {
        }

        public int RecordKey => this.id;
    }
}
