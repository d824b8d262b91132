/*
 * Shows the match result screen: final scores, school names, a win, lose or draw banner with the
 * player's team characters, and the stadium background. The owning scene calls three methods in
 * turn. Prepare registers a one-shot button handler that changes to the scene's stored next-scene
 * intent. Resume fills the screen from the shared Context.GameData. OnModeEnter hides the other
 * cameras and UI, then enables the touch area after a delay. isFinished is never set true here, so
 * this view ends the flow only through the touch area.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.Data;

namespace Minerel.Scene
{
    /// <summary>
    /// マッチ結果の表示
    /// </summary>
    public class MatchAnimationResultView : MonoBehaviour, IMatchAnimationComponent
    {
        [SerializeField] private Button touchArea = null;
        /// <summary>
        /// Seconds, from 0 to 10, that OnModeEnter waits before the touch area appears. The area
        /// starts hidden in Awake, so the result cannot be skipped before this delay ends.
        /// </summary>
        [Range(0, 10)]
        [SerializeField] private double waitTimeToActivateTouchArea = 0;

        bool IMatchAnimationComponent.IsInitialized { get { return isInitialized; } }
        private bool isInitialized = false;

        bool IMatchAnimationComponent.IsFinished { get { return isFinished; } }
        private bool isFinished = false;

        MatchAnimationScene.ViewMode IMatchAnimationComponent.ViewMode { get { return MatchAnimationScene.ViewMode.Result; } }

        // RESULTのパーツ
        [SerializeField] private MatchAnimationScene matchAnimationScene = null;

        [SerializeField] private Text playerWinScore = null;
        [SerializeField] private Text rivalWinScore = null;

        [SerializeField] private Text playerLoseScore = null;
        [SerializeField] private Text rivalLoseScore = null;

        [SerializeField] private Text playerSchoolName = null;
        [SerializeField] private Text rivalSchoolName = null;

        [SerializeField] private Match.BackgroundSelector backgroundImage = null;

        private void Awake()
        {
            Debug.Log("[MatchAnimationResultView] Awake");

            touchArea.gameObject.SetActive(false);
        }

        private void Start()
        {
            Debug.Log("[MatchAnimationResultView] Start");
        }

        public void Prepare()
        {
            Debug.Log("[MatchAnimationResultView] Prepare");
            // This guard stops the click handler from being registered twice if Prepare is called
            // again.
            if (isInitialized)
            {
                return;
            }

            // ボタン初期化
            GUI.ButtonExtensions.OnOneClick(touchArea, () =>
                {
                    // The intent comes from MatchAnimationScene, which set it from the argument
                    // that opened that scene.
                    SceneManager.I.ChangeScene(matchAnimationScene.NextSceneIntent);
                }
            );

            isInitialized = true;
        }

        public void SetUp()
        {
        }

        /// <summary>
        /// リザルトのアニメーション開始
        /// </summary>
        public void PlayAnimation()
        {
        }

        public void Resume()
        {
            Debug.Log("[MatchAnimationResultView] Resume");

            GameObject resultTextObject = null;
            // スコアの設定
            if (Context.GameData.IsWin)
            {
                // Each side's score goes into its win or lose text, and the unused text is hidden.
                // On a win, the player's win text and the rival's lose text show; on a loss, the
                // reverse. In any other case, both scores use the lose texts.
                playerWinScore.text = Context.GameData.playerScore.ToString();
                rivalLoseScore.text = Context.GameData.rivalScore.ToString();

                playerLoseScore.gameObject.SetActive(false);
                rivalWinScore.gameObject.SetActive(false);
            }
            else if (Context.GameData.IsLose)
            {
                playerLoseScore.text = Context.GameData.playerScore.ToString();
                rivalWinScore.text = Context.GameData.rivalScore.ToString();

                playerWinScore.gameObject.SetActive(false);
                rivalLoseScore.gameObject.SetActive(false);
            }
            else
            {
                playerLoseScore.text = Context.GameData.playerScore.ToString();
                rivalLoseScore.text = Context.GameData.rivalScore.ToString();

                playerWinScore.gameObject.SetActive(false);
                rivalWinScore.gameObject.SetActive(false);
            }

            // 学校名の設定
            playerSchoolName.text = Context.GameData.playerTeam.SchoolName;
            rivalSchoolName.text = Context.GameData.rivalTeam.SchoolName;

            // 勝敗テキストの表示
            if (Context.GameData.IsWin)
            {
                // One banner prefab exists per outcome, and it is parented under this view.
                var loadObj = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchResultTextWIN");
                resultTextObject = GameObjectUtil.Instantiate(loadObj, this.transform);
                resultTextObject.SetActive(Context.GameData.IsWin);
            }
            if (Context.GameData.IsLose)
            {
                var loadObj = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchResultTextLOSE");
                resultTextObject = GameObjectUtil.Instantiate(loadObj, this.transform);
                resultTextObject.SetActive(Context.GameData.IsLose);
            }
            if (Context.GameData.IsDraw)
            {
                var loadObj = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchResultTextDRAW");
                resultTextObject = GameObjectUtil.Instantiate(loadObj, this.transform);
                resultTextObject.SetActive(Context.GameData.IsDraw);
            }

            if (resultTextObject != null)
            {
                // As the second child, the banner draws above the first child and below the later
                // siblings.
                resultTextObject.transform.SetSiblingIndex(1);
            
                List<int> memberIdList = new List<int>() { };
                // Profile ids are kept in team order, with the captain's moved to the front. For
                // members A, B (captain) and C, the list is B, A, C.
                foreach(Member member in Context.GameData.playerTeam.members)
                {
                    if (member.id == Context.GameData.playerTeam.captainId)
                    {
                        memberIdList.Insert(0, member.character.characterProfileId);
                    }
                    else
                    {
                        memberIdList.Add(member.character.characterProfileId);
                    }
                }
                // The banner's MatchResultCharacter builds its characters from these ids.
                var matchResultChara = resultTextObject.GetComponent<MatchResultCharacter>();
                matchResultChara.InitSdChara(memberIdList);
            }

            if (backgroundImage != null)
            {
                // The background is picked from the match weather and stadium.
                backgroundImage.SetImage(Context.GameData.weather, Context.GameData.stadiumId);
            }

            // BGM停止
            AudioManager.I.StopBgm();
        }

        public void OnModeEnter()
        {
            // Everything left from the earlier views is hidden, including the score board, before
            // this view activates.
            Context.Cameras.SetActiveAll(false);
            Context.UIParts.SetActiveAll(false);
            Context.ScoreBoardController.ScoreBoard.SetActive(false);

            this.gameObject.SetActive(true);

            if (touchArea == null)
            {
                Debug.LogError("touchArea is null");
                return;
            }

            // AddTo ties the timer to this component, so destroying the component first cancels
            // the activation.
            Observable.Timer(System.TimeSpan.FromSeconds(waitTimeToActivateTouchArea))
                      .Subscribe(_ => touchArea.gameObject.SetActive(true))
                      .AddTo(this);
        }

        public void OnModeExit()
        {
            this.gameObject.SetActive(false);
        }
    }
}
