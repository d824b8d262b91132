/*
 * Builds the score panel cut shown when runs come in. SetUp fills the team names, the top or
 * bottom inning title and the digit fonts, writes the score texts through SetScore, links each
 * child PickupAnimationEvent to the cut's callbacks, then stops the animator and deactivates the
 * object. PlayAnimation later turns the run count SetScore stored into the add2 to add4 animator
 * flags and hides the large scoreboard, so SetScore must have run for those flags to match the
 * at-bat.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.UI;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Match.Data;

/// <summary>
/// 得点入りパネル系の
/// </summary>

namespace Minerel.Match
{
    public class PickupAnimationPointPanelCut : PickupAnimationCut
    {
        // スコア
        [SerializeField] private Text inningTitle;		// イニング表示
        [SerializeField] private Text playerTeamName;	// プレイヤーチーム名
        [SerializeField] private Text rivalTeamName;	// ライバルチーム名
        [SerializeField] private Text beforeScore;		// 元々の Score 表示
        [SerializeField] private Text addScoreSilver1;	// ArrowIn に入る
        [SerializeField] private Text rivalScoreSilver;	// ライバル 側の 白 Score 表示

        /// <summary>
        /// Entry i shows the old score plus i + 1, so the array holds the successive totals as each
        /// run is added.
        /// </summary>
        [SerializeField] private Text[] goldTextArray; // 点数がどんどん増えていく金スコアの表示
        [SerializeField] private Animator pointAddAnimation;	// 増える点数文字アニメーション
        /// <summary>
        /// Player score after the at-bat minus the score before it.
        /// </summary>
        private int addTotalPoint = 0; // 全何点入るか

        // =========================================
        // OverrideFunc

        // 演出の初期化
        public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
        {
            charaList.Clear();	// 消さないと行けないキャラ

            // チーム名
            if (playerTeamName != null)
            {
                playerTeamName.text = Context.GameData.playerTeam.schoolName;
            }
            else
            {
                Debug.LogError("playerTeamName is null");
            }

            if (rivalTeamName != null)
            {
                rivalTeamName.text = Context.GameData.rivalTeam.schoolName;
            }
            else
            {
                Debug.LogError("rivalTeamName is null");
            }

            string inningTitleString = string.Empty;
            // topFlag picks the localized top-of-inning or bottom-of-inning format, each filled
            // with the inning number.
            if (atBat.topFlag)
            {
                inningTitleString = Localize.I.Format("MatchAnimationInningNumTop", atBat.inningNumber);
            }
            else
            {
                inningTitleString = Localize.I.Format("MatchAnimationInningNumBottom", atBat.inningNumber);
            }

            if (inningTitle != null)
            {
                inningTitle.text = inningTitleString;
            }
            else
            {
                Debug.LogError("inningTitle is null");
            }

            if (beforeScore != null)
            {
                beforeScore.font = Context.Fonts.PointCountSilver;
            }
            else
            {
                Debug.LogError("beforeScore is null");
            }

            if (addScoreSilver1 != null)
            {
                addScoreSilver1.font = Context.Fonts.PointCountSilver;
            }
            else
            {
                Debug.LogError("addScoreSilver1 is null");
            }

            if (rivalScoreSilver != null)
            {
                rivalScoreSilver.font = Context.Fonts.PointCountSilver;
            }
            else
            {
                Debug.LogError("rivalScoreSilver is null");
            }

            if (goldTextArray != null)
            {
                foreach (var item in goldTextArray)
                {
                    item.font = Context.Fonts.PointCountGold;
                }
            }
            else
            {
                Debug.LogError("goldTextArray is null");
            }

            // 得点数値は必ずセットする必要あり
            this.SetScore(atBat);

            // このスコンプのSetUpを呼んだらすぐにRunnerImageはセットする
            this.SetRunnerImage(atBat);

            // アニメーションの最後のイベント実行
            var eventObj = this.gameObject.GetComponentsInChildren<PickupAnimationEvent>(true);
            if (eventObj != null)
            {
                foreach (var obj in eventObj)
                {
                    // The lambdas read OnCutinAnimation and OnFinishCallback when the event fires,
                    // so handlers attached after SetUp are still called.
                    obj.ResultEventAction = () =>
                    {
                        // 一回下までアニメーションしたら。
                        if (this.OnCutinAnimation != null)
                        {
                            this.OnCutinAnimation();
                        }
                    };

                    obj.FinishEventAction = () =>
                    {
                        if (this.OnFinishCallback != null)
                        {
                            this.OnFinishCallback();
                        }
                    };
                }
            }
            else
            {
                Debug.LogError("eventObjList is null");
            }

            // アニメータの更新を止める
            this.animator.Stop();

            // 全てのセットアップが終わったら、gameObj を一度閉じる
            this.gameObject.SetActive(false);
        }

        // アニメーション再生
        public override void PlayAnimation(System.Action callback = null)
        {
            base.PlayAnimation(callback);

            if (pointAddAnimation != null)
            {
                // Flags stack: three runs set add2 and add3, four or more set all three, and one
                // run or fewer sets none.
                if (addTotalPoint >= 2)
                {
                    pointAddAnimation.SetBool("add2", true);
                }
                if (addTotalPoint >= 3)
                {
                    pointAddAnimation.SetBool("add3", true);
                }
                if (addTotalPoint >= 4)
                {
                    pointAddAnimation.SetBool("add4", true);
                }
            }
            else
            {
                Debug.LogError("pointAddAnimation is null");
            }

            // スコアボード
            Context.UIParts.GameSituationLarge.SetActive(false);
        }

        // 得点を反映する
        private void SetScore(AtBat atBat)
        {
            // If the at-bat or either game situation is missing, no text is written and
            // addTotalPoint keeps its previous value.
            if (atBat == null || atBat.beforeGameSituation == null || atBat.afterGameSituation == null)
            {
                Debug.LogError("atBat is null");
                return;
            }
            var scoreNumOld = atBat.beforeGameSituation.playerScore;
            var scoreNumNow = atBat.afterGameSituation.playerScore;
            // Example: 2 before and 5 after gives addTotalPoint 3.
            this.addTotalPoint = scoreNumNow - scoreNumOld;

            // 得点が入る前の小さいスコア
            if (beforeScore != null)
            {
                beforeScore.text = (scoreNumOld).ToString();
            }
            else
            {
                Debug.LogError("beforeScore is null");
            }


            // 最初の白い得点アニメーション ( arrow in　に入る数字 )
            if (addScoreSilver1 != null)
            {
                // The silver arrow-in digit shows the first new score; with 2 before it reads 3.
                addScoreSilver1.text = (scoreNumOld + 1).ToString();
            }
            else
            {
                Debug.LogError("addScoreSilver1 is null");
            }

            // 金得点
            for (int i = 0; i < goldTextArray.Length; ++i)
            {
                // With 2 before and three gold texts they read 3, 4 and 5; the number of texts,
                // not addTotalPoint, decides how many totals are written.
                if (goldTextArray[i] != null)
                {
                    goldTextArray[i].text = (scoreNumOld + i + 1).ToString();
                }
                else
                {
                    Debug.LogError($"goldTextArray[{i}] is null");
                }
            }

            // ライバル
            if (rivalScoreSilver != null)
            {
                // The rival score is written once, from the after situation, with no stepwise
                // animation.
                rivalScoreSilver.text = atBat.afterGameSituation.rivalScore.ToString();
            }
            else
            {
                Debug.LogError("rivalScoreSilver is null");
            }
        }
    }
}
