using System.Collections.Generic;
using System.Linq;

namespace Minerel.Model
{
    /// <summary>
    /// キャラクターストーリー: キャラクター一人分の話の一覧. characterId が 0 のカードは未解放.
    /// </summary>
    public class CharacterStory
    {
        /// <summary>
        /// 話. state は Section.State と同じ (2 が既読).
        /// </summary>
        public class Story
        {
            public int id { get; set; }

            public uint episodeId { get; set; }

            public int state { get; set; }

            /// <summary>
            /// 未解禁か
            /// </summary>
            public bool locked { get; set; }

            public Section.Reward reward { get; set; }

            [Pathfinding.Serialization.JsonFx.JsonIgnore]
            public bool Locked { get { return locked; } }
        }

        public int characterId { get; set; }

        public List<Story> stories { get; set; }

        /// <summary>
        /// 解禁済みで未読の話があるか
        /// </summary>
        public bool isNew()
        {
            return stories != null && stories.Any(a => !a.Locked && a.state != (int)Section.State.Read);
        }
    }
}
