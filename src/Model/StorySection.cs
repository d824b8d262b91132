using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// 本編シナリオ: 部
    /// </summary>
    public class StorySection
    {
        /// <summary>
        /// オープンしている部の情報
        /// </summary>
        public List<Section> sections { get; set; }
    }

    /// <summary>
    /// 部
    /// </summary>
    public class Section
    {
        public class Reward
        {
            /// <summary>
            /// ギフト対象ID
            /// </summary>
            public uint giftableId { get; set; }

            /// <summary>
            /// ギフト対象マスタ種別
            /// </summary>
            public string giftableType { get; set; }

            /// <summary>
            /// ギフト個数
            /// </summary>
            public uint quantity { get; set; }

            /// <summary>
            /// True only for a PointResource gift whose master entry is of Star type.
            /// </summary>
            public bool IsStar()
            {
                GiftableType type;
                object cType;
                GiftableTypeHelper.Parse(this.giftableType, out type, out cType);
                if (type != GiftableType.PointResource) return false;
                // Looked up by id with Unknown as the type, so the resource must exist for this id or the
                // next line throws.
                var pointResource = PointResource.GetMaster(PointResourceType.Unknown, (int)this.giftableId);
                return pointResource.type == PointResourceType.Star;
            }
        }

        /// <summary>
        /// The condition that opens the next section: type selects the rule, value1 and value2 are
        /// its operands.
        /// </summary>
        public class Unlock
        {
            /// <summary>
            /// 部を解放する合格条件
            /// シナリオ読了回数
            /// </summary>
            public int type { get; set; }

            /// <summary>
            /// 部を解放する合格条件用のフィールド
            /// SectionId
            /// </summary>
            public uint value1 { get; set; }

            /// <summary>
            /// 部を解放する合格条件用のフィールド
            /// </summary>
            public uint value2 { get; set; }

            public enum MainStory
            {
                LeagueRank = 0
            }

            [Pathfinding.Serialization.JsonFx.JsonIgnore]
            public MainStory MainStoryType { get { return (MainStory)type; } }
        }

        /// <summary>
        /// 部の状態
        /// </summary>
        public enum State
        {
            /// <summary>
            /// 開示済み
            /// 未読ユーザー
            /// </summary>
            Revealed = 0,

            /// <summary>
            /// 未読
            /// </summary>
            Unread = 1,

            /// <summary>
            /// 既読
            /// </summary>
            Read = 2
        };

        /// <summary>
        /// Reward together with the updated user returned after granting it.
        /// </summary>
        public class Rewards
        {
            public Reward reward { get; set; }
            public User user { get; set; }
        }

        /// <summary>
        /// 部ID
        /// </summary>
        public uint id { get; set; }

        /// <summary>
        /// 部の状態
        /// </summary>
        public int state { get; set; }

        /// <summary>
        /// Episode to play for this section.
        /// </summary>
        public uint episodeId { get; set; }

        /// <summary>
        /// 報酬が無い場合はレスポンスに含まれない
        /// </summary>
        public Reward reward { get; set; }

        /// <summary>
        /// 次の部が解放される条件
        /// </summary>
        public Unlock unlock { get; set; }

        [Pathfinding.Serialization.JsonFx.JsonIgnore]
        public State StateEnum { get { return (State)state; } }

        /// <summary>
        /// Only Unread is true; Revealed is a separate state.
        /// </summary>
        public bool IsUnRead()
        {
            return StateEnum == State.Unread;
        }
    }
}
