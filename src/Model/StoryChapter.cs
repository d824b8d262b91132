using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// 本編シナリオ: 章
    /// </summary>
    public class StoryChapter
    {
        /// <summary>
        /// 章
        /// </summary>
        public List<Chapter> chapters { get; set; }
    }

    /// <summary>
    /// 章
    /// </summary>
    public class Chapter
    {
        /// <summary>
        /// 章ID
        /// </summary>
        public uint id { get; set; }

        /// <summary>
        /// 優先度
        /// </summary>
        public int priority { get; set; }

        /// <summary>
        /// 新規追加フラグ
        /// </summary>
        public bool displayNew { get; set; }

        /// <summary>
        /// 開催中の章であるか
        /// </summary>
        public bool isEventBeingHeld { get; set; }
    }
}
