/*
 * Holds the out count, scores and runners at one point in the game. Scores are kept per side
 * (player and rival) and turned into offense and defense views through isPlayerTurn. A situation
 * can be built from explicit scores, or from a server situation given in offense and defense terms
 * that the constructor maps back to player and rival. BaseSituation keeps one member ID per base
 * and derives runner counts and a base label from them.
 */
using System;
using System.Linq;

namespace Minerel.Match.Data
{
    /// <summary>
    /// 打席の前後のゲーム状況。得点はプレイヤー側と相手側で持ち、isPlayerTurn で攻撃側を決める
    /// </summary>
    [Serializable]
    public class GameSituation
    {
        public int outCount;
        public int playerScore;
        public int rivalScore;
        public bool isPlayerTurn;
        public BaseSituation baseSituation = new BaseSituation();

        /// <summary>
        /// Leaves outCount at 0 and the bases empty.
        /// </summary>
        public GameSituation(bool isPlayerTurn, int playerScore, int rivalScore)
        {
            this.isPlayerTurn = isPlayerTurn;
            this.playerScore = playerScore;
            this.rivalScore = rivalScore;
        }

        /// <summary>
        /// サーバーの記録（攻撃側・守備側の得点）から作る
        /// </summary>
        public GameSituation(bool isPlayerTurn, Model.MatchGameSituation situation)
        {
            this.isPlayerTurn = isPlayerTurn;
            outCount = situation.outCount;
            // Example: on the player's turn, offense 4 and defense 2 give playerScore 4 and
            // rivalScore 2; on the rival's turn the same record gives 2 and 4.
            playerScore = isPlayerTurn ? situation.offenceScore : situation.defenseScore;
            rivalScore = isPlayerTurn ? situation.defenseScore : situation.offenceScore;
            // The new BaseSituation copies the runner IDs into its own array.
            baseSituation = new BaseSituation(situation.baseSituation);
        }

        /// <summary>
        /// 攻撃側の得点
        /// </summary>
        public int Score { get { return isPlayerTurn ? playerScore : rivalScore; } }

        /// <summary>
        /// 守備側の得点
        /// </summary>
        public int DefenseScore { get { return isPlayerTurn ? rivalScore : playerScore; } }

        /// <summary>
        /// 点差（符号なし）
        /// </summary>
        public int PointDiff { get { return Math.Abs(playerScore - rivalScore); } }

        public bool IsPlayerWinning { get { return playerScore > rivalScore; } }

        public bool IsPlayerLosing { get { return playerScore < rivalScore; } }

        public bool IsPlayerDrawing { get { return playerScore == rivalScore; } }

        public int NumOfBaseRunner { get { return baseSituation.NumOfPerson; } }

        /// <summary>
        /// 攻撃側が負けていて、同点のランナーが塁にいるか
        /// </summary>
        public bool IsEqualChance
        {
            get
            {
                // Example: trailing 1-3 (behind = 2) with two runners on is an equal chance; with
                // the bases loaded it is also a reversal chance.
                int behind = DefenseScore - Score;
                return behind > 0 && NumOfBaseRunner >= behind;
            }
        }

        /// <summary>
        /// 攻撃側が負けていて、逆転のランナーが塁にいるか
        /// </summary>
        public bool IsReversalChance
        {
            get
            {
                int behind = DefenseScore - Score;
                return behind > 0 && NumOfBaseRunner > behind;
            }
        }

        public string GetOutCountString()
        {
            switch (outCount)
            {
                case 0: return "ノーアウト";
                case 1: return "ワンアウト";
                case 2: return "ツーアウト";
                // Any count other than 0, 1 or 2 is shown as three outs.
                default: return "スリーアウト";
            }
        }
    }

    /// <summary>
    /// 塁上の走者。各塁に走者のメンバーIDを持ち、0 は空き
    /// </summary>
    [Serializable]
    public class BaseSituation
    {
        private static readonly string[] baseNames = { "一", "二", "三" };

        /// <summary>
        /// Index 0 is first base, 1 is second and 2 is third.
        /// </summary>
        public ulong[] runners = new ulong[3];

        public BaseSituation()
        {
        }

        public BaseSituation(ulong[] runners)
        {
            if (runners == null)
            {
                return;
            }
            // At most three entries are copied; a shorter array leaves the rest of the bases
            // empty, and a longer one is cut off.
            for (int i = 0; i < this.runners.Length && i < runners.Length; i++)
            {
                this.runners[i] = runners[i];
            }
        }

        public bool IsFirst { get { return runners[0] != 0; } }

        public bool IsSecond { get { return runners[1] != 0; } }

        public bool IsThird { get { return runners[2] != 0; } }

        public int NumOfPerson { get { return runners.Count(r => r != 0); } }

        public bool IsNoPerson { get { return NumOfPerson == 0; } }

        public bool Contains(ulong memberId)
        {
            // ID 0 marks an empty base, so it is never reported as on base.
            return memberId != 0 && runners.Contains(memberId);
        }

        /// <summary>
        /// 例: 一塁, 一・三塁, 満塁
        /// </summary>
        public string GetRunnerString()
        {
            // All three bases filled returns 満塁 before any names are joined.
            if (NumOfPerson == runners.Length)
            {
                return "満塁";
            }
            var names = baseNames.Where((name, i) => runners[i] != 0).ToArray();
            // Example: runners on first and third give 一・三塁; empty bases give an empty string.
            return names.Length == 0 ? string.Empty : string.Join("・", names) + "塁";
        }
    }
}
