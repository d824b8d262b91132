/*
 * Team data models. PlayerTeam wraps a Team, and TeamCharacter ties a character id to a batting
 * order, position and pitcher turn. Team splits its members into starters and bench and builds a
 * MyOrder with empty slots filled. Position and turn are stored as ints and read back as Position
 * enums.
 */
using System.Collections.Generic;

using System.Linq;

namespace Minerel.Model
{
	public class PlayerTeam : PlayerModel
	{
		public PlayerTeam()
		{
		}
		
		public Team order { get; set; }
    }

    /// <summary>
    /// チームの要素.
    /// </summary>
    [System.Serializable]
    public class TeamCharacter
    {
        /// <summary>
        /// キャラクターID.
        /// </summary>
        public ulong id { get; set; }
        
        /// <summary>
        /// 打席.
        /// </summary>
        public int battingOrder { get; set; }
        
        /// <summary>
        /// ポジション.
        /// </summary>
        public int position { get; set; }
        public int pitcherTurn { get; set; }
        
        /// <summary>
        /// Plain casts: a stored position of 2 reads as Index.Catcher, and an int outside the enum
        /// still casts.
        /// </summary>
        public Position.Index Position { get { return (Position.Index)position; } }
        public Position.PitcherTurn PitcherTurn { get { return (Position.PitcherTurn)pitcherTurn; } }
        

        /// <summary>
        /// ベンチメンバーか.
        /// </summary>
        public bool IsBenchMember { get { return this.Position == Minerel.Model.Position.Index.Bench; } }

        /// <summary>
        /// キャラクター情報.
        /// </summary>
        public Character Character { get { return Minerel.Manager.Player.Character.GetCharacterById(this.id); } }

        /// <summary>
        /// ポジション係数.
        /// </summary>
        public float GetPositionCoefficient()
        {
            // Looks the character up by id on every call, then asks it for the coefficient at this
            // position.
            return this.Character.GetPositionCoefficient(this.Position);
        }

        /// <summary>
        /// クローン
        /// </summary>
        public TeamCharacter Clone ()
        {
            TeamCharacter ret = new TeamCharacter();
            ret.id = this.id;
            ret.battingOrder = this.battingOrder;
            ret.position = this.position;
            ret.pitcherTurn = this.pitcherTurn;
            return ret;
        }
    }

    /// <summary>
    /// Two nulls are equal and one null is not; otherwise id, batting order, position and pitcher
    /// turn must all match.
    /// </summary>
    public class TeamCharacterCompare : IEqualityComparer<TeamCharacter>
    {
        public bool Equals(TeamCharacter src, TeamCharacter dst)
        {
            if (src == null && dst == null)
                return true;
            else if (src == null || dst == null)
                return false;
            else if (src.id == dst.id &&
                     src.battingOrder == dst.battingOrder &&
                     src.Position == dst.Position &&
                     src.PitcherTurn == dst.PitcherTurn)
                return true;
            else
                return false;
        }

        public int GetHashCode(TeamCharacter obj)
        {
            // XORs the four fields that Equals compares, so equal members hash alike: id 5, order
            // 1, position 2 and turn 0 give 5^1^2^0 = 6.
            return (int)obj.id ^ obj.battingOrder ^ obj.position ^ obj.pitcherTurn;
        }
    }
    /// <summary>
    /// チーム.
    /// </summary>
    public class Team
    {
        /// <summary>
        /// チームの並び.
        /// </summary>
        public List<TeamCharacter> characters { get; set; }
        /// <summary>
        /// キャプテンID.
        /// </summary>
        public ulong captainId { get; set; }

        /// <summary>
        /// チームのスターティングメンバー情報を返す.
        /// </summary>
        public List<TeamCharacter> GetStartingMembers()
        {
            return characters.Where(a => !a.IsBenchMember).OrderBy(a => a.battingOrder).ToList();
        }

        /// <summary>
        /// チームのベンチメンバー情報を返す.
        /// </summary>
        public List<TeamCharacter> GetBenchMembers()
        {
            return characters.Where(a => a.IsBenchMember).OrderBy(a => a.battingOrder).ToList();
        }

        /// <summary>
        /// 空席込みのMyOrderを返す
        /// </summary>
        public MyOrder CreateMyOrder()
        {
            // Starters sorted by batting order, followed by bench members sorted the same way.
            var startaMems = GetStartingMembers();
            startaMems.AddRange(GetBenchMembers());

            // Fills every batting order from 1 to 12 that no member holds.
            for (var order = 1; order <= 12; order++)
            {
                if (!startaMems.Select(a => a.battingOrder).Contains(order))
                {
                    var emptySlot = new TeamCharacter {id=0, battingOrder=order, position=0, pitcherTurn=0};
                    // Inserting at index order-1 places each placeholder by its batting order,
                    // because orders are walked upward with earlier gaps already filled. With
                    // orders 1, 2 and 4 present, order 3's placeholder goes in at index 2, giving
                    // 1, 2, 3, 4. Placeholders have id 0 and position 0, which reads as Bench.
                    startaMems.Insert(order-1, emptySlot);
                }
            }

            return new MyOrder(startaMems, this.captainId);
        }
    }
}
