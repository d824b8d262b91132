/*
 * Fills the score panel of the ranking top screen from the player's ranking data and the master
 * reward tables. It shows the next point reward and the points still needed, the next rank target,
 * the current rank and scores, and one list row per high score slot defined by the ranking master.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Debug = UnityEngine.Debug;


namespace Minerel.Scene
{
    public class RankingTopScoreBoard : MonoBehaviour
    {
        #region Field
        [NotNull]
        [SerializeField]
        private Text currentRank;
        [NotNull]
        [SerializeField]
        private Text nextRewardRank;
        [NotNull]
        [SerializeField]
        private Text totalScore;
        [NotNull]
        [SerializeField]
        private Text nextRewardTotalScore;
        [NotNull]
        [SerializeField]
        private GiftableObjectIcon nextRewardIcon;
        [NotNull]
        [SerializeField]
        private Text totalRankingScore;
        [NotNull]
        [SerializeField]
        private Transform scrollContent;
        [NotNull]
        [SerializeField]
        private GameObject scoreListElement;
        #endregion

        public void SetBoardData(UserRanking rankingData, Model.Master.Ranking currentRankingMaster)
        {
            // The next point reward is the one with the smallest requirement strictly above the
            // current total. For example, a total of 950 with thresholds of 500, 1000 and 2000
            // picks 1000 and shows 50 remaining; at 2000 or more nothing matches and the complete
            // text is shown.
            var nextRankingReward = Manager.Master.RankingPointReward
                .Where(a => a.rankingId == rankingData.rankingId && a.requireTotalRankingPoint > rankingData.totalScore)
                .OrderBy(a => a.requireTotalRankingPoint).FirstOrDefault();
            
            // Among rank rewards with a rankingNumber lower than the current rank, ascending order
            // plus LastOrDefault gives the closest one. For example, rank 15 with rows 1, 3, 10
            // and 50 picks 10.
            var nextRankingRankReward = Manager.Master.RankingRankRewardSheet
                .Where(a => a.rankingId == rankingData.rankingId && a.rankingNumber < rankingData.ranked)
                .OrderBy(a => a.rankingNumber).LastOrDefault();
            
            try
            {
                if (nextRankingReward!= null)
                {
                    nextRewardIcon.Set(nextRankingReward.giftableType, nextRankingReward.giftableId, nextRankingReward.quantity, false);
                    nextRewardTotalScore.text = Localize.I.Format("RankingNextRewardPoint",
                        nextRankingReward.requireTotalRankingPoint - rankingData.totalScore);
                }
                else
                {
                    nextRewardTotalScore.text = Localize.I.Get("RankingNextRewardPointComplete");
                }
                // 報酬がある、そもそも1位ではない場合はnextRewardRankPointを設定する
                if (rankingData.ranked > 1 && nextRankingRankReward != null)
                {
                    // With row 10 picked, the text is formatted with 9. When the condition fails,
                    // the text keeps whatever it already held.
                    nextRewardRank.text = Localize.I.Format("RankingNextRewardRank",
                        nextRankingRankReward.rankingNumber - 1);
                }
                currentRank.text = RankingCommon.GetStringOfValueOrConvertHyphen(rankingData.ranked, rankingData.ranked);
                totalScore.text = RankingCommon.GetStringOfValueOrConvertHyphen(rankingData.totalScore, rankingData.ranked) + Localize.I.Get("RankingScoreUnit");
                // Sum of all high score records; a total of zero, including an empty list, shows a
                // hyphen.
                var highScoreAll = rankingData.highScoreRecords.Sum();
                if (highScoreAll > 0)
                {
                    totalRankingScore.text = highScoreAll.ToString();
                }
                else
                {
                    totalRankingScore.text = "-";
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            // Without the master the slot count is unknown, so no rows are created.
            if (currentRankingMaster == null)
            {
                return;
            }
            
            // Each call appends highRecordNumber rows from the template, and slots beyond the
            // recorded scores get a hyphen. For example, 5 slots with 3 records give rows 1 to 3
            // with scores and rows 4 and 5 with hyphens.
            for (var i = 0; i < currentRankingMaster.highRecordNumber; i++)
            {
                var highScoreListElement = GameObjectUtil.InstantiateWith<RankingTopScoreListElement>(scoreListElement, scrollContent);
                if (highScoreListElement != null)
                {
                    highScoreListElement.gameObject.SetActive(true);
                    if (rankingData.highScoreRecords.Count > i)
                    {
                        highScoreListElement.SetParams(i + 1, rankingData.highScoreRecords[i]);
                    }
                    else
                    {
                        highScoreListElement.SetParamHyphen(i + 1);
                    }
                }
            }
        }
    }
}
