/*
 * Requests ranking records for a ranking id, then builds two row lists: the rows around the player
 * and the top rankers, each sorted by score with ranks filled in. SceneStart starts the network
 * task, and OnRequestFinished reads the stored RankingRecord. It then sets the player's header,
 * converts both lists, selects a tab and calls RenewList. Tab changes also call RenewList, which
 * hands the selected list to RankingBoardView and toggles the no-ranking indicator.
 */
using System;
using System.Linq;
using Minerel.Scene.RankingBoard;
using UnityEngine;
using UnityEngine.UI;
using GUI = Minerel.GUI;

namespace Minerel.Scene
{
    [GUI.SceneManifest("RankingBoard", IgnoreHistory = true)]
    public class RankingBoardScene : GUI.SceneBase<RankingBoardScene, uint>
    {
        /// <summary>
        /// The values equal tab indices, because they are cast directly to and from tabMenu's
        /// selected index.
        /// </summary>
        enum ViewMode
        {
            NearRankers = 0,
            TopRankers = 1,
        }

        [SerializeField, NotNull]
        Dialog.StoryInformation.TabMenu tabMenu = null;
        [SerializeField, NotNull]
        RankingBoard.RankingBoardView rankingBoardView = null;
        [SerializeField, NotNull]
        GameObject noRankingIndicationObject = null;

        /// <summary>
        /// Null when the record had no such list, and empty when the player's rank is zero or
        /// below.
        /// </summary>
        RankingBoard.RankingBoardItem.Data[] aroundRankingData;
        RankingBoard.RankingBoardItem.Data[] topRankingData;
        void Start()
        {
            tabMenu.OnSelectionChanged.AddListener(() =>
            {
                RenewList();
            });
        }

        public override void SceneStart(uint rankingId)
        {
            var task = new Network.RankingRecordsTask(rankingId);
            var taskInfo = new Manager.NetworkManager.TaskListInfo(task);
            taskInfo.OnSuccess += OnRequestFinished;
            Manager.NetworkManager.I.Connect(taskInfo);
        }

        void OnRequestFinished()
        {
            var record = Manager.Player.RankingRecord.Get;

            
            if (record == null)
            {
                Debug.LogWarning("ランキング情報の取得に失敗");
                return;
            }

            var rankingArg = record.userInfo;
            try
            {
                // Falls back to user id 0 when no user is loaded. Then no row is marked as the
                // player's unless a record carries id 0.
                var userId = !Manager.Player.User.IsNull()
                    ? Manager.Player.User.Get.user.id
                    : 0;

                int rank =rankingArg.ranked;
                int selfScore = rankingArg.rankingScore;
                // A rank of zero or below selects the top tab and leaves the around list empty,
                // which RenewList shows as "no ranking".
                bool isTop = rank <= 0;
                rankingBoardView.SetSelfData(rank, selfScore);
                if(!isTop)
                {
                    aroundRankingData = RankingRecordToViewDatas(record.userAroundRanking, userId);
                    if (aroundRankingData != null)
                    {
                        // selfIndex is -1 when the player is missing from the list. CalculateRank
                        // then logs a warning and every rank stays 0, which RankNumber shows as "-
                        // ".
                        var selfIndex = Array.FindIndex(
                            aroundRankingData,
                            d => d.userId == userId);

                        CalculateRank(aroundRankingData, rank, selfIndex);
                    }
                }
                else
                {
                    aroundRankingData = new RankingBoardItem.Data[0];
                }
                topRankingData = RankingRecordToViewDatas(record.topRanking, userId);
                if (topRankingData != null)
                {
                    // The top list is anchored by fixing its first row at rank 1.
                    CalculateRank(topRankingData, 1, 0);
                }
                ViewMode mode = isTop ? ViewMode.TopRankers : ViewMode.NearRankers;
                tabMenu.SetSelectedIndex((int)mode);
                RenewList();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        void RenewList()
        {
            try
            {
                switch ((ViewMode)tabMenu.SelectedIndex)
                {
                    case ViewMode.NearRankers:
                        rankingBoardView.SetData(aroundRankingData);
                        noRankingIndicationObject.SetActive(
                            aroundRankingData == null ||
                            aroundRankingData.Length == 0);
                        break;
                    case ViewMode.TopRankers:
                        rankingBoardView.SetData(topRankingData);
                        noRankingIndicationObject.SetActive(false);
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Converts server rows to view rows sorted by score, highest first. OrderByDescending is a
        /// stable sort applied over the player-first ordering, so among equal scores the player's
        /// row comes first and the others keep their received order. Returns null when the input is
        /// null.
        /// </summary>
        static RankingBoardItem.Data[] RankingRecordToViewDatas(Model.RankingRecord.Ranking[] record, ulong userId)
        {
            if (record == null)
            {
                return null;
            }
            record = record
                .OrderBy(r => r.userId == userId ? 0 : 1)
                .OrderByDescending(r => r.rankingScore)
                .ToArray();
            var ret = new RankingBoardItem.Data[record.Length];
            for (int i = 0, iMax = record.Length; i < iMax; i++)
            {
                var r = record[i];
                ret[i] = new RankingBoardItem.Data
                {
                    userId = r.userId,
                    score = r.rankingScore,
                    teamGradeScore = r.teamGradeScore,
                    schoolName = r.schoolName,
                    schoolSuffix = r.schoolSuffix,
                    captainCharacter = Manager.Master.Character.CreateCharacterByCharacterId(r.captainMasterId, 1),
                    isOwn = r.userId == userId,
                    enemyOrder = new Model.EnemyOrder
                    {
                        teamGradeScore = r.teamGradeScore,
                        characters = r.members,
                    }
                };
            }
            return ret;
        }

        /// <summary>
        /// Assigns competition ranks (1, 2, 2, 4) to rows already sorted by score, given that the
        /// row at baseIndex has baseRank. An out-of-range baseIndex only logs a warning and leaves
        /// all ranks untouched.
        /// </summary>
        static void CalculateRank(RankingBoardItem.Data[] datas, int baseRank, int baseIndex)
        {
            if (baseIndex < 0 || baseIndex >= datas.Length)
            {
                Debug.LogWarningFormat("baseIndexが範囲外 baseIndex:{0}", baseIndex);
                return;
            }
            var baseData = datas[baseIndex];

            baseData.rank = baseRank;


            // Walks back from the base row and subtracts one for each earlier row whose score
            // differs from the base's, which gives the rank of row 0. For scores 900, 900, 800
            // with the 800 row at rank 5, row 0 gets 3.
            int pSocre = baseRank;
            for(int j = baseIndex - 1; j >= 0; j--)
            {
                if (datas[j].score != baseData.score)
                {
                    pSocre--;
                }

            };


            int oScore = 0;
            int calcRank = pSocre;
            // A row whose score differs from the previous row's takes pSocre + i, and a tie reuses
            // the previous rank. Scores 900, 800, 800, 700 with the third row fixed at 5 get 4, 5,
            // 5, 7. This loop also rewrites the base row's rank.
            for (int i = 0, iMax = datas.Length; i < iMax; i++)
            {
                int rank = pSocre+i;
                if (oScore != datas[i].score)
                {
                    oScore = datas[i].score;
                    calcRank = rank;
                }
                else
                {
                    rank = calcRank;
                }


                datas[i].rank = rank;
            }
        }
    }
}
