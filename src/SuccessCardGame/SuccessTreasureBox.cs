/*
 * Counts treasure rewards by rank and keeps the ids of the reward rows that produced them; boxes
 * combine with + so reward rows can be summed from Zero. The id list is created lazily, so default
 * and Zero values start without a list and get one on first use.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.SuccessCardGame
{
    /// <summary> サクセス中に獲得できるトレジャーの数 </summary>
    public struct SuccessTreasureBox
    {
        private List<int> _rewardIds;

        public static readonly SuccessTreasureBox Zero = new SuccessTreasureBox();

        /// <summary>
        /// Calling this() first assigns every field, which the struct must do before it can call
        /// AddReward.
        /// </summary>
        public SuccessTreasureBox( params EpisodeReward[] rewards ) : this()
        {
            foreach ( var t in rewards )
            {
                AddReward( t );
            }
        }

        /// <summary> 獲得したトレジャーのID群 </summary>
        private List<int> rewardIds
        {
            get
            {
                if ( _rewardIds == null )
                {
                    _rewardIds = new List<int>();
                }
                return _rewardIds;
            }
        }

        public int Bronze { get; set; }

        public int Silver { get; set; }

        public int Gold { get; set; }

        public IEnumerable<int> RewardIds { get { return rewardIds; } }

        private void AddReward(EpisodeReward reward)
        {
            if ( reward == null ) return;

            // Ranks 1, 2 and 3 count as bronze, silver and gold. Any other rank, like a null
            // reward, is skipped without recording its id.
            switch ( reward.treasureRank )
            {
                case 1:
                    Bronze++;
                    break;
                case 2:
                    Silver++;
                    break;
                case 3:
                    Gold++;
                    break;
                default:
                    return;
            }

            rewardIds.Add( reward.id );
        }

        public bool Exists()
        {
            // Checks recorded ids, whereas IsEmpty checks the counts, so counts set directly
            // through the properties leave this false.
            return _rewardIds != null && _rewardIds.Count > 0;
        }

        public bool IsEmpty()
        {
            return Bronze == 0
                && Silver == 0
                && Gold == 0;
        }

        public static SuccessTreasureBox operator +(SuccessTreasureBox x, SuccessTreasureBox y)
        {
            // The sum gets a new list holding x's ids followed by y's, so neither operand's list
            // is shared with the result.
            var capacity = x.rewardIds.Count + y.rewardIds.Count;
            var ids = new List<int>(capacity);
            ids.AddRange(x.rewardIds);
            ids.AddRange(y.rewardIds);

            return new SuccessTreasureBox
            {
                _rewardIds = ids,
                Bronze = x.Bronze + y.Bronze,
                Silver = x.Silver + y.Silver,
                Gold = x.Gold + y.Gold
            };
        }
    }
}
