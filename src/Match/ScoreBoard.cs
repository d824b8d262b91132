/*
 * Drives the in-match scoreboard. Initialize points the canvas at the shared scoreboard camera,
 * loads the out-count materials, sets team names and colours by which side bats first, hides every
 * inning cell and zeroes the totals. SetInning is then called per inning index; it formats one
 * cell from Context.GameData, recomputes and caches both totals, and raises IsFinished once the
 * index passes the cells or the recorded innings. GetScoringDifference and CheckLosing read the
 * cached totals, so they reflect the last SetInning call.
 */
using Minerel.Manager;
using Minerel.Match.Data;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match
{
    /// <summary>
    /// スコアボードに関する情報がまとめてあるクラス
    /// </summary>
    public class ScoreBoard : MonoBehaviour
    {
        #region パブリック変数

        /// <summary>
        /// スコアボードのシーケンスが終了
        /// </summary>
        public bool IsFinished
        {
            // Becomes true only inside SetInning, when the index runs past the cells or the
            // recorded innings.
            get
            {
                return isFinished;
            }
        }

        #endregion
        #region プライベート変数
        /// <summary>
        /// スコアボードのカメラ
        /// </summary>
        [SerializeField]
        private Camera scoreBoardCamera = default;

        /// <summary>
        /// スコアボードキャンバス
        /// </summary>
        [SerializeField]
        private Canvas canvas = default;

        /// <summary>
        /// 上段の学校名
        /// </summary>
        [SerializeField]
        private Text topTeamName = default;

        /// <summary>
        /// 下段の学校名
        /// </summary>
        [SerializeField]
        private Text botTeamName = default;

        /// <summary>
        /// イニングスコア
        /// </summary>
        [SerializeField]
        private Text[] scores = new Text[18];

        /// <summary>
        /// 上段の総得点
        /// </summary>
        [SerializeField]
        private Text topTotal = default;

        /// <summary>
        /// 下段の総得点
        /// </summary>
        [SerializeField]
        private Text botTotal = default;

        /// <summary>
        /// エフェクトの出現場所Pos配列 X は -820 ~ 820
        /// </summary>
        [SerializeField]
        private Vector3[] effectPositions = new Vector3[18];

        /// <summary>
        /// スコア背景の赤色
        /// </summary>
        [SerializeField]
        private GameObject topTeamScoreBgRed = default;

        /// <summary>
        /// スコア背景の青色
        /// </summary>
        [SerializeField]
        private GameObject topTeamScoreBgBlue = default;

        /// <summary>
        /// スコア背景の赤色
        /// </summary>
        [SerializeField]
        private GameObject bottomTeamScoreBgRed = default;

        /// <summary>
        /// スコア背景の青色
        /// </summary>
        [SerializeField]
        private GameObject bottomTeamScoreBgBlue = default;

        /// <summary>
        /// アウト数のマテリアルMesh
        /// </summary>
        [SerializeField]
        private MeshRenderer scoreBoardMeshRenderer = default;

        /// <summary>
        /// アウト数のマテリアル1
        /// </summary>
        private Material scoreBoardMat1 = default;

        /// <summary>
        /// アウト数のマテリアル2
        /// </summary>
        private Material scoreBoardMat2 = default;

        /// <summary>
        /// 上段の得点値
        /// </summary>
        private int topTotalPoint = default;

        /// <summary>
        /// 下段の得点値
        /// </summary>
        private int botTotalPoint = default;

        /// <summary>
        /// スコアボードのなか判定エフェクト適応
        /// </summary>
        [SerializeField]
        private GameObject activeEffect;

        /// <summary>
        /// スコアボードのイニング更新エフェクト適応
        /// </summary>
        [SerializeField]
        private GameObject animationEffect;

        /// <summary>
        /// スコアボードのシーケンスが終了したかどうか
        /// </summary>
        private bool isFinished = false;

        #endregion

        #region パブリック関数
        /// <summary>
        /// ゲームのスコアボードを初期化する
        /// </summary>
        public void Initialize()
        {
            Debug.Log("[ScoreBoard] Initialize");

            // The camera is taken from Context, overriding any inspector value, and becomes the
            // canvas's camera.
            scoreBoardCamera = Context.Cameras.ScoreBoardCamera;
            canvas.worldCamera = scoreBoardCamera;

            // アウト数のマテリアルMesh
            if (scoreBoardMeshRenderer != null)
            {
                scoreBoardMat1 = PersistentSingleton<ResourceManager>.I.LoadObject<Material>("Match/Material/ScoreBoard_01");
                scoreBoardMat2 = PersistentSingleton<ResourceManager>.I.LoadObject<Material>("Match/Material/ScoreBoard_02");

                // Slot order is Mat2 then Mat1; material slots pair with submeshes by index, so
                // swapping them swaps which submesh gets which material.
                scoreBoardMeshRenderer.materials = new Material[]
                {
                    scoreBoardMat2,
                    scoreBoardMat1
                };
            }

            // The top row is the side batting first: the player when isBatFirst is true, the rival
            // otherwise.
            var game = Context.GameData;

            // Setup TeamName
            // 上段に表示されるチーム名が先行チームとは限らないので、チームが切り替わるときも変化させています。
            if (game.isBatFirst)
            {
                topTeamName.text = game.playerTeam.schoolName.ToString();
                botTeamName.text = game.rivalTeam.schoolName.ToString();
            }
            else
            {
                topTeamName.text = game.rivalTeam.schoolName.ToString();
                botTeamName.text = game.playerTeam.schoolName.ToString();
            }

            // Setup TeamColor
            if (game.isBatFirst)
            {
                // When batting first, the top row is blue and the bottom row red; the else branch
                // mirrors this. Only activation happens here.
                if (topTeamScoreBgBlue != null && bottomTeamScoreBgRed != null)
                {
                    topTeamScoreBgBlue.SetActive(true);
                    bottomTeamScoreBgRed.SetActive(true);
                }
                else
                {
                    Debug.LogError("BatFirst. TeamScoreBg is null");
                }
            }
            else
            {
                if (topTeamScoreBgRed != null && bottomTeamScoreBgBlue != null)
                {
                    topTeamScoreBgRed.SetActive(true);
                    bottomTeamScoreBgBlue.SetActive(true);
                }
                else
                {
                    Debug.LogError("Not BatFirst. TeamScoreBg is null");
                }
            }

            // Setup InningScore
            foreach (var score in scores)
            {
                // Every inning cell starts hidden; SetInning reveals each one as it is reached.
                score.gameObject.SetActive(false);
            }

            // Setup Total

            if (topTotal != null)
            {
                // The totals read 0 until the first SetInning recomputes them from game data.
                topTotal.text = "0";
                topTotalPoint = 0;
            }

            if (botTotal != null)
            {
                botTotal.text = "0";
                botTotalPoint = 0;
            }

            // Effect
            activeEffect.SetActive(false);
            // Both effects start hidden until SetActiveEffect or SetAnimationEffect places one of
            // them.
            animationEffect.SetActive(false);
        }

        /// <summary>
        /// スコアボードの表示非表示
        /// </summary>
        public void SetActive(bool val)
        {
            // The camera and the board are toggled together by the same flag.
            Context.Cameras.SetActiveScoreBoardCamera(val);
            this.gameObject.SetActive(val);
        }

        /// <summary>
        /// イニングのスコアを表示する
        /// </summary>
        /// <param name="index"></param>
        public void SetInning(int index, bool playSe = true)
        {
            // An index past either the scores array or the recorded innings ends the sequence. For
            // example, with 5 innings recorded, index 5 sets isFinished and returns without
            // touching any cell.
            if (index >= scores.Length || index >= Context.GameData.innings.Count)
            {
                isFinished = true;
                return;
            }

            var inning = Context.GameData.innings[index];
            // Branches are checked in order and the first match sets the text. IsNoAfter shows X.
            // An ended bottom half of a called game with points, or an ended walk-off, shows the
            // points with an x suffix. A sound can play only in the last branch.
            if (inning.IsNoAfter)
            {
                scores[index].text = "X";
            }
            else if (inning.sequence == Inning.Sequence.End && !inning.IsTop && inning.IsCalledGame && inning.PointAtSequence != 0)
            {
                // Example: a bottom inning that ends as a called game with 2 points shows 2x; with
                // 0 points it falls through to the later branches.
                scores[index].text = inning.PointAtSequence.ToString() + "x";
            }
            else if (inning.sequence == Inning.Sequence.End && inning.IsWalkOff)
            {
                scores[index].text = inning.PointAtSequence.ToString() + "x";
            }
            else
            {
                // The previous text is kept so a change can be detected, and only a change
                // triggers a sound.
                string pointString = scores[index].text;
                // An unfinished inning with 0 points keeps its old text, so 0 appears only once
                // the inning has ended.
                if (inning.PointAtSequence != 0 || inning.sequence == Inning.Sequence.End)
                {
                    scores[index].text = inning.PointAtSequence.ToString();
                }

                // Repeated calls that leave the text unchanged stay silent; the sound id depends
                // on whether the player is batting.
                if (playSe && scores[index].text != pointString)
                {
                    if (inning.isPlayerTurn)
                    {
                        PersistentSingleton<AudioManager>.I.PlaySe(103);
                    }
                    else
                    {
                        PersistentSingleton<AudioManager>.I.PlaySe(7);
                    }
                }
            }

            // The cell is revealed on every call that gets this far, including the X and x cases.
            scores[index].gameObject.SetActive(true);

            // Totals are recomputed from game data on every call, not added up from the cells.
            SetTotalScore();
        }


        /// <summary>
        /// スコアボードのなか判定エフェクト適応
        /// </summary>
        public void SetActiveEffect(int index)
        {
            // 範囲外
            if (index < 0 || index >= effectPositions.Length) { return; }

            // エフェクトがセットできてない
            if (animationEffect == null || activeEffect == null) { return; }

            // Placing and showing the highlight while hiding the update effect keeps at most one
            // of the two effects visible.
            activeEffect.transform.localPosition = effectPositions[index];
            activeEffect.SetActive(true);
            animationEffect.SetActive(false);
        }


        /// <summary>
        /// スコアボードのイニング更新エフェクト適応
        /// </summary>
        ///     <param name="index">エフェクト表示位置のインデックス</param>
        public void SetAnimationEffect(int index)
        {
            // 範囲外
            if (index < 0 || index >= effectPositions.Length) { return; }

            // エフェクトがセットできてない
            if (animationEffect == null || activeEffect == null) { return; }

            // Mirrors SetActiveEffect with the roles of the two effects swapped.
            animationEffect.transform.localPosition = effectPositions[index];
            animationEffect.SetActive(true);
            activeEffect.SetActive(false);
        }

        /// <summary>
        /// 得点ボードの総得点表示
        /// </summary>
        private void SetTotalScore()
        {
            // Item1 feeds the top row and Item2 the bottom row. Each cached int changes only when
            // its Text is assigned, and those ints are what GetScoringDifference reads.
            var total = Context.GameData.GetTotalScore();
            if (topTotal != null)
            {
                topTotal.text = total.Item1.ToString();
                topTotalPoint = total.Item1;
            }
            if (botTotal != null)
            {
                botTotal.text = total.Item2.ToString();
                botTotalPoint = total.Item2;
            }
        }

        /// <summary>
        /// 現在の得点差を返す
        /// </summary>
        /// <param name="isBatFirst">先行かどうかのWフラグ</param>
        /// <returns></returns>
        public int GetScoringDifference(bool isBatFirst)
        {
            int scoreDif = 0;
            // A positive result means the given side leads. Example: top 3, bottom 5 with
            // isBatFirst true gives 3 - 5 = -2; with false it gives 2.
            if (isBatFirst)
            {
                scoreDif = topTotalPoint - botTotalPoint;
            }
            else
            {
                scoreDif = botTotalPoint - topTotalPoint;
            }
            return scoreDif;
        }

        /// <summary>
        /// 指定したチームが負けているかどうかを返す
        /// </summary>
        /// <param name="isBatFirst"> 指定したチームは先行かどうかのWフラグ</param>
        /// <returns> 指定したチームが負けているかどうか</returns>
        public bool CheckLosing(bool isBatFirst)
        {
            var scoreDif = GetScoringDifference(isBatFirst);
            // Only a negative difference counts as losing; a tie returns false.
            if (scoreDif < 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// OnDestroy時の破棄処理
        /// </summary>
        public void OnDestroy()
        {
            // Only the references are cleared here; the loaded materials are not destroyed.
            if (scoreBoardMat1 != null)
            {
                scoreBoardMat1 = null;
            }
            if (scoreBoardMat2 != null)
            {
                scoreBoardMat2 = null;
            }
        }
        #endregion
    }
}
