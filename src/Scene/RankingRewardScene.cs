/*
 * Shows the reward screen for one ranking, with one tab for the rank reward panel and one for the
 * point reward panel. SceneStart fills the score labels from the Argument and hands the ranking id
 * and scores to the reward component on each panel. It then wires the tab menu so that RenewList
 * swaps which panel is active. The rank reward panel is the one active when setup finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

using Minerel.Dialog.StoryInformation;
using Debug = UnityEngine.Debug;

namespace Minerel.Scene
{
    [SceneManifest("RankingReward", LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
    public class RankingRewardScene : SceneBase<RankingRewardScene, RankingRewardScene.Argument>
    {
        /// <summary>
        /// Values passed in by the caller. RankingTopScene fills them from the user ranking data,
        /// and it sets highScore to the sum of the high score records.
        /// </summary>
        public class Argument
        {
            public uint rankingId;
            public int totalScore;
            public int highScore;
            public int ranking;
            public bool isAggregated;
        }

        /// <summary>
        /// Matches the tab order: the tab menu's SelectedIndex is cast to this enum, so index 0
        /// selects the rank reward panel and index 1 the point reward panel.
        /// </summary>
        enum ViewMode
        {
            RankingReward,
            PointReward
        }
        
        #region Field
        [NotNull]
        [SerializeField]
        private TabMenu tabMenu;
        [NotNull]
        [SerializeField]
        private GameObject pointRewardObj;
        [NotNull]
        [SerializeField]
        private GameObject rankRewardObj;
        [NotNull]
        [SerializeField]
        private Text pointRewardRanking;
        [NotNull]
        [SerializeField]
        private Text totalScore;
        [NotNull]
        [SerializeField]
        private Text rankRewardRanking;
        [NotNull]
        [SerializeField]
        private Text highScore;
        #endregion

        public override void SceneStart(Argument arg)
        {
            // Without an argument there is nothing to display, so the scene leaves for MyPage at
            // once.
            if (arg == null)
            {
                Debug.LogError("[RankingRewardScene] arg is null, return to RankingTopScene");
                SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene(null);
                return;
            }
            // Everything below needs both panels; if either is unassigned, the scene stops without
            // filling any label or panel.
            if (pointRewardObj == null)
            {
                return;
            }
            if (rankRewardObj == null)
            {
                return;
            }

            // Start on the rank reward tab; the listener registered at the end switches panels
            // later.
            ActiveRankReward();
            try
            {
                // Every label, the score labels included, passes arg.ranking as the second
                // argument to the same RankingCommon formatter. A failure is logged so that the
                // reward panels are still set up.
                pointRewardRanking.text = RankingCommon.GetStringOfValueOrConvertHyphen(arg.ranking, arg.ranking);
                totalScore.text = RankingCommon.GetStringOfValueOrConvertHyphen(arg.totalScore, arg.ranking);
                rankRewardRanking.text = RankingCommon.GetStringOfValueOrConvertHyphen(arg.ranking, arg.ranking);
                highScore.text = RankingCommon.GetStringOfValueOrConvertHyphen(arg.highScore, arg.ranking);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            // The reward components are optional; a missing component only skips that panel's
            // data.
            var rankingPointRewardScore = pointRewardObj.GetComponent<RankingPointReward>();
            if (rankingPointRewardScore != null)
            {
                rankingPointRewardScore.SetRewardData(arg.rankingId, arg.totalScore);
            }

            var rankingRankReward = rankRewardObj.GetComponent<RankingRankReward>();
            if (rankingRankReward != null)
            {
                rankingRankReward.SetRewardData(arg.rankingId);
                // isEnd is true only when the ranking master exists and the current time has
                // reached gameEndAt. With no master, such as for an unknown id, the rank panel is
                // initialised as not ended.
                var master = Manager.Master.Ranking.Get((int)arg.rankingId);
                var isEnd = master != null && Manager.TimeManager.Now >= DateTime.Parse(master.gameEndAt);
                rankingRankReward.InitContent(arg.ranking, isEnd);
            }
    
            try
            {
                // Registered after the panels are filled. RenewList only toggles visibility and
                // does not reload any data.
                tabMenu.OnSelectionChanged.AddListener(RenewList);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void ActiveRankReward()
        {
            try
            {
                rankRewardObj.SetActive(true);
                pointRewardObj.SetActive(false);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void ActivePointReward()
        {
            try
            {
                pointRewardObj.SetActive(true);
                rankRewardObj.SetActive(false);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void RenewList()
        {
            try
            {
                // An index outside the two enum values matches no case and leaves the current
                // panel as it is.
                switch ((ViewMode)tabMenu.SelectedIndex)
                {
                        case ViewMode.RankingReward:
                            ActiveRankReward();
                            break;
                        case ViewMode.PointReward:
                            ActivePointReward();
                            break;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
