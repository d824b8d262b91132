/*
 * Match rules and helpers shared by the match screens. They decide from per-inning run lists
 * whether a game is over and how it ended, apply the called-game test, and give win, loss and run
 * difference for the viewing side's batting order. They also check youth-rank promotion, keep
 * per-type skip-animation flags as bits in one PlayerPrefs integer, and format percentage text.
 * Every member is static, and the only state is the stored skip flags, so the methods can be
 * called in any order.
 */
namespace Minerel.Match
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Minerel.GUI;
    using Minerel.Manager;
    using Minerel.Model;
    using Minerel.Model.Master;
    using Minerel.Scene;
    using UnityEngine;

    public class MatchCommon
    {
        /// <summary>
        /// ゲームセットに関するステータス
        /// </summary>
        public enum MatchGameSetStatus
        {
            /// <summary>
            /// ゲーム中
            /// </summary>
            DuringGame = 0,

            /// <summary>
            /// 通常のゲームセット
            /// </summary>
            Normal = 1,

            /// <summary>
            /// 裏の攻撃なしで決着
            /// </summary>
            NoAfter = 2,

            /// <summary>
            /// サヨナラゲーム
            /// </summary>
            WalkOff = 3,
        }

        /// <summary>
        /// 試合スキップのタイプ
        /// </summary>
        public enum MatchSkipAnimationType
        {
            /// <summary>
            /// シンデレラマッチ
            /// </summary>
            CinderellaMatch = 1,

            /// <summary>
            /// シンデレラストーリー
            /// </summary>
            CinderellaStory = 2,
        }

        /// <summary>
        /// 試合のタイプ
        /// </summary>
        public enum MatchType
        {
            /// <summary>
            /// シンデレラ
            /// </summary>
            CinderellaMatch = 0,

            /// <summary>
            /// イベント
            /// </summary>
            EventMatch = 1,

            /// <summary>
            /// ランキング対戦
            /// </summary>
            RankingMatch = 2,

            /// <summary>
            /// ストーリー
            /// </summary>
            StoryMatch = 3,
        }

        /// <summary>
        /// ランキングマッチのチケットの種類
        /// </summary>
        public enum RankingTicketType
        {
            /// <summary>
            /// 通常
            /// </summary>
            Normal = 0,

            /// <summary>
            /// SP
            /// </summary>
            Special = 1,
        }

        /// <summary>
        /// 決着回
        /// </summary>
        private const int settlementInning = 8;

        /// <summary>
        /// コールドゲームが適応されるかを決める回
        /// </summary>
        private const int calledInning = 4;

        /// <summary>
        /// コールドゲームが適応されるかを決める点差
        /// </summary>
        private const int calledScore = 9;

        /// <summary>
        /// 試合スキップ用キー
        /// </summary>
        private const string MatchSkipAnimationKey = "MatchSkipAnimationKey";

        /// <summary>
        /// ゲームセットに関するステータスを取得する
        /// </summary>
        /// <param name="inningScores">イニングスコア</param>
        /// <returns>ゲームセットに関するステータス</returns>
        public static MatchGameSetStatus GetMatchGameSetStatus(MatchInningScore inningScores)
        {
            // ゲームが終了している
            if (inningScores == null || inningScores.top == null || inningScores.bottom == null)
            {
                // A null score object or a null half-inning list counts as a finished game rather
                // than an error.
                return MatchGameSetStatus.Normal;
            }

            // 終了したイニング数
            var topCount = inningScores.top.Count;
            // The list lengths count completed halves. They are equal after a bottom half ends,
            // and top is one ahead while the bottom half is still to come.
            var bottomCount = inningScores.bottom.Count;

            // 各イニングの合計得点
            var topSum = inningScores.top.Sum();
            var bottomSum = inningScores.bottom.Sum();

            // 表の攻撃終了時点
            if (bottomCount < topCount)
            {
                // 延長無しサヨナラ
                if ((calledInning < topCount && topSum + calledScore < bottomSum)
                    || (settlementInning < topCount && topSum < bottomSum))
                {
                    // After a top half where the bottom side already leads, that side's bottom
                    // half is not played. This happens from the 5th inning with a lead of 10 or
                    // more, because calledInning 4 and calledScore 9 are compared strictly. It
                    // also happens from the 9th inning with any lead, because settlementInning is
                    // 8. Example: after the top of the 9th, top 3 and bottom 5 gives NoAfter.
                    return MatchGameSetStatus.NoAfter;
                }
            }

            // 裏の攻撃終了時点
            if (bottomCount == topCount)
            {
                // 延長サヨナラ
                if ((calledInning < topCount && topSum + calledScore < bottomSum)
                    || (settlementInning < topCount && topSum < bottomSum))
                {
                    // The same lead test runs after a completed bottom half. Example: 9 full
                    // innings at 4 to 6, or 6 full innings at 1 to 11, gives WalkOff. Only a lead
                    // by the bottom side ends the game in this method.
                    return MatchGameSetStatus.WalkOff;
                }
            }

            // 9回以降の裏終了
            if (settlementInning < topCount && bottomCount == topCount)
            {
                // From the 9th inning on, a completed inning where the bottom side does not lead
                // ends normally, ties included. Example: 9 full innings at 3 to 3 gives Normal.
                return MatchGameSetStatus.Normal;
            }

            return MatchGameSetStatus.DuringGame;
        }

        /// <summary>
        /// 各イニングのスコアよりコールド判定
        /// </summary>
        /// <param name="inning">対象となるイニング</param>
        /// <param name="scoreTop">先攻の得点</param>
        /// <param name="scoreBottom">後攻の得点</param>
        /// <returns>true:対象のイニングでコールド</returns>
        public static bool IsCalledGame(int inning, int scoreTop, int scoreBottom)
        {
            // Unlike GetMatchGameSetStatus, this test is symmetric and either side may lead.
            // Examples: inning 5 at 12 to 2 is true; inning 4 at 15 to 0 is false; inning 6 at 11
            // to 2 is false, because a lead of 9 is not enough.
            return calledInning < inning && (Math.Abs(scoreTop - scoreBottom) > calledScore);
        }
        
        /// <summary>
        /// API通信でエラーが発生した場合に表示するダイアログ
        /// </summary>
        /// <param name="errorResponse">エラー情報</param>
        public static void ApiError(NetworkManager.ErrorResponse errorResponse)
        {
            DialogUtil.showOkDialog(
                Localize.I.Get("Error"),
                Localize.I.Get("ErrorOccured"),
                () =>
                {
                    // Confirming the dialog sends the player to the title scene with no scene
                    // options.
                    SceneBase<TitleScene>.ChangeScene(SceneOption.None);
                },
                Localize.I.Get("Confirm"));
        }

        /// <summary>
        /// ユーザ情報から、現在のユースランク設定を取得する
        /// </summary>
        /// <param name="user">ユーザ情報</param>
        /// <returns>ユースランクの設定情報</returns>
        public static CinderellaMatchYouthRankConfig GetCurrentYouthRankConfig(User user)
        {
            // A null user yields null, and IsPromotionOccurring turns that null config into false.
            if (user == null)
            {
                return null;
            }

            // ユーザのレベル（ID)の設定データを取得
            return Master.CinderellaMatchYouthRankConfig
                .Where(a => a.youthRank == user.youthRank)
                .FirstOrDefault();
        }

        /// <summary>
        /// 昇格試合が発生するスペシャル対戦
        /// </summary>
        /// <param name="user">ユーザ情報</param>
        /// <param name="config">ユースランク情報</param>
        /// <returns>true:昇格試合に遷移する試合</returns>
        public static bool IsPromotionOccurring(User user, CinderellaMatchYouthRankConfig config)
        {
            // With a requirement of 100, a yell of 100 is true and 99 is false. Any config whose
            // promotionBattleId is 0 gives false.
            return config != null
                && user != null
                && user.yell >= config.promotionBattleRequireTotalYell
                && config.promotionBattleId != 0;
        }

        /// <summary>
        /// 設定されたスキップ設定取得
        /// </summary>
        /// <param name="type">取得する試合タイプ</param>
        /// <returns>true:スキップ設定が行われている</returns>
        public static bool IsMatchSkipAnimation(MatchSkipAnimationType type)
        {
            // The two MatchSkipAnimationType values, 1 and 2, are separate bits, so one stored
            // integer holds both flags. The default of 0 means nothing is skipped. Example: a
            // stored 3 skips both types, and a stored 2 skips only CinderellaStory. A new enum
            // value needs a new power of two.
            return (PlayerPrefs.GetInt(MatchSkipAnimationKey, 0) & (int)type) != 0;
        }

        /// <summary>
        /// スキップ設定
        /// </summary>
        /// <param name="type">試合タイプ</param>
        /// <param name="skipAnimation">スキップ設定（true:スキップ設定）</param>
        public static void SetMatchSkipAnimationSettings(MatchSkipAnimationType type, bool skipAnimation)
        {
            int skipFlags = PlayerPrefs.GetInt(MatchSkipAnimationKey, 0);
            if (skipAnimation)
            {
                // This is a read-modify-write, so the other type's bit is kept. Example: a stored
                // 1 with CinderellaStory switched on becomes 3.
                skipFlags |= (int)type;
            }
            else
            {
                // Example: a stored 3 with CinderellaMatch switched off becomes 3 & ~1 = 2.
                skipFlags &= ~(int)type;
            }

            PlayerPrefs.SetInt(MatchSkipAnimationKey, skipFlags);
        }

        /// <summary>
        /// 勝利側
        /// </summary>
        /// <param name="inningScores">イニング数</param>
        /// <param name="bat1st">先攻後攻情報</param>
        /// <returns>true:勝利側</returns>
        public static bool IsVictory(MatchInningScore inningScores, MatchResultScene.Bat1st bat1st)
        {
            // inningScores and both of its lists must be non-null. Left makes the top total this
            // side's score, and Right makes the bottom total this side's score. Example: top 5,
            // bottom 3 is a win for Left and not for Right. A tie is neither a victory here nor a
            // defeat in IsDefeat.
            var scoreTop = inningScores.top.Sum();
            var scoreBottom = inningScores.bottom.Sum();

            // 試合結果（勝ち）
            return (bat1st == MatchResultScene.Bat1st.Left && scoreBottom < scoreTop)
                || (bat1st == MatchResultScene.Bat1st.Right && scoreTop < scoreBottom);
        }

        /// <summary>
        /// 敗北側
        /// </summary>
        /// <param name="inningScores">イニング数</param>
        /// <param name="bat1st">先攻後攻情報</param>
        /// <returns>true:敗北側</returns>
        public static bool IsDefeat(MatchInningScore inningScores, MatchResultScene.Bat1st bat1st)
        {
            // The comparisons mirror IsVictory. Example: top 5, bottom 3 is a defeat for Right.
            var scoreTop = inningScores.top.Sum();
            var scoreBottom = inningScores.bottom.Sum();

            // 試合結果（負け）
            return (bat1st == MatchResultScene.Bat1st.Left && scoreTop < scoreBottom)
                || (bat1st == MatchResultScene.Bat1st.Right && scoreBottom < scoreTop);
        }

        /// <summary>
        /// 得失点差
        /// </summary>
        /// <param name="inningScores">現在のイニング</param>
        /// <param name="bat1st">先攻後攻の情報</param>
        /// <returns>得失点差</returns>
        public static int GetGainLoss(MatchInningScore inningScores, MatchResultScene.Bat1st bat1st)
        {
            var scoreTop = inningScores.top.Sum();
            var scoreBottom = inningScores.bottom.Sum();

            // A positive result means this side is ahead. Example: top 5, bottom 3 gives 2 for
            // Left and -2 for Right.
            if (bat1st == MatchResultScene.Bat1st.Left)
            {
                return scoreTop - scoreBottom;
            }

            // Any Bat1st value other than Left or Right gives 0.
            return bat1st == MatchResultScene.Bat1st.Right ? scoreBottom - scoreTop : 0;
        }

        /// <summary>
        /// 共闘対象の判定
        /// </summary>
        /// <param name="characterId">共闘のキャラクターのID</param>
        /// <returns>true:共闘対象のキャラクター</returns>
        public static bool IsAwakedEnemy(int characterId)
        {
            // A character qualifies if any Awakening master row names it as the resulting
            // character.
            var targetCharacter = Master.Awakening.Where(a => a.resultCharacterId == characterId).FirstOrDefault();
            if (targetCharacter == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// パーセンテージ付きの文字列を取得する
        /// </summary>
        /// <param name="value">パーセント値（この値を10で割るとパーセンテージになる）</param>
        /// <returns>パーセンテージ付きの文字列</returns>
        public static string GetPercentString(int value)
        {
            // value is in tenths of a percent. Zero and positive values get a plus sign. For
            // negative values the null prefix adds nothing, and ToString supplies the minus sign.
            string plusSymbole = (value >= 0) ? "+" : null;
            // Example: 125 becomes 12.5 and gives "+12.5%"; -30 becomes -3.0 and gives "-3.0%".
            return plusSymbole + Math.Round((double)(value / 10f), 1).ToString("#.0") + "%";
        }
    }
}
