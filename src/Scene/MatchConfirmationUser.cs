/*
 * Holds one side's data for the match confirmation screen: school name and suffix, rank, batting
 * side, grade score, captain and the characters with their lineup slots. SetMyCinderellaMatchData
 * fills it from the local player's current team order and user record. When the stored name equals
 * the PlayerSchool key, the name properties read the live player name and suffix instead.
 */
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene
{
    
    public class MatchConfirmationUser
    {
        public class MatchTeamCharacter
        {
            public int battingOrder;
            public int position;
            public int pitcherTurn;

            public ulong id;

            public int level;
            public int characterId;
            public int condition;
            public int awakedCount;
        }

        public int youthRank;
        public bool batFirst;
        public int teamGradeScore;

        public ulong captainId;

        private const string PlayerSchoolNameKey = "PlayerSchool";
        private string schoolName;
        private int schoolSuffix;

        public string SchoolName
        {
            // With the marker stored, the player's current name is read on each access rather than
            // a copy.
            get { return this.schoolName == MatchConfirmationUser.PlayerSchoolNameKey ? Player.User.Get.user.schoolName : this.schoolName; }
            set { this.schoolName = value; }
        }

        public int SchoolSuffix
        {
            // The suffix is chosen by the name marker, not by its own field: with the marker set,
            // the stored suffix is ignored.
            get { return this.schoolName == MatchConfirmationUser.PlayerSchoolNameKey ? Player.User.Get.user.schoolSuffix : this.schoolSuffix; }
            set { this.schoolSuffix = value; }
        }

        public List<MatchTeamCharacter> characters;

        /// <summary>
        /// 自分のチェリMを戦闘確認画面用に設定する
        /// </summary>
        /// <param name="opponentBatFirst">相手が先攻かどうか</param> 
        public void SetMyCinderellaMatchData(bool opponentBatFirst)
        {
            this.characters = new List<MatchTeamCharacter>();
            foreach (var my in Player.Team.Get.order.characters)
            {
                var character = new MatchTeamCharacter
                    {
                        battingOrder = my.battingOrder,
                        position = my.position,
                        pitcherTurn = my.pitcherTurn,
                        id = my.id
                    };

                // Without a linked Character record, level, character id, condition and awakening
                // count stay at 0.
                if (my.Character != null)
                {
                    character.level = my.Character.level;
                    character.characterId = my.Character.characterId;
                    character.condition = my.Character.condition;
                    character.awakedCount = my.Character.awakedCount;
                }

                this.characters.Add(character);
            }

            this.SchoolName = Player.User.Get.user.schoolName;
            this.SchoolSuffix = Player.User.Get.user.schoolSuffix;
            this.youthRank = Player.User.Get.user.youthRank;
            // This team bats first exactly when the opponent does not.
            this.batFirst = !opponentBatFirst;

            var myOrder = Player.Team.Get.order.CreateMyOrder();
            // If no order can be built, teamGradeScore keeps its previous value.
            if (myOrder != null)
            {
                this.teamGradeScore = myOrder.CalculateTeamGradePoint();
            }

            // captainId is set only when the order's captain id matches one of the ordered
            // characters; otherwise it stays 0.
            this.captainId = 0;
            foreach (var my in Player.Team.Get.order.characters)
            {
                if (my.id == Player.Team.Get.order.captainId)
                {
                    this.captainId = Player.Team.Get.order.captainId;
                }
            }
        }
    }
}
