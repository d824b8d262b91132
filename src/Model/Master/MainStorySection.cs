/*
 * Serializable story section row keyed by id that refers to a chapter and an episode by int ids.
 */
using System;



namespace Minerel.Model.Master
{
    [Serializable]
    public class MainStorySection : IMasterRecordKey
    {
        public int id;
        public int chapterId;
        public int episodeId;
        public string title;
        public int sectionNumber;

        /// <summary>
        /// giftableType, giftableId and quantity form one grant, the same shape as the login bonus
        /// content rows.
        /// </summary>
        public int giftableId;
        public string giftableType;
        public int quantity;

        /// <summary>
        /// How unlockConditionValue1 and unlockConditionValue2 are read depends on
        /// unlockConditionType; nothing in this class interprets them.
        /// </summary>
        public int unlockConditionType;
        public int unlockConditionValue1;
        public int unlockConditionValue2;

        public MainStorySection()
        {
        }

        public int RecordKey => this.id;
    }
}
