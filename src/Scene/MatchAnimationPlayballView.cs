/*
 * Runs the playball part of the match animation as a four-step sequence: intro animation, playball
 * banner with match BGM, team skill list, then finish. Prepare loads and instantiates the intro
 * and playball prefabs. Resume then watches the sequence field every frame and starts the
 * animation for each new value. Each step's completion callback calls SetNext, so control moves
 * forward only when the current animation is done. Reaching Finish sets isFinished for the owning
 * scene to read, and steps whose objects failed to load advance at once instead of stalling.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.Data;

namespace Minerel.Scene
{
    public class MatchAnimationPlayballView : MonoBehaviour, IMatchAnimationComponent
    {
        // シーケンス
        public enum Sequence
        {
            /// <summary>
            /// Order matters here, because SetNext moves forward by incrementing the enum value, so
            /// the members must stay in play order.
            /// </summary>
            Start,
            Playball,
            TeamSkill,
            Finish
        }

        [SerializeField] private GameObject uiCanvas = null;

        bool IMatchAnimationComponent.IsInitialized { get { return isInitialized; } }
        private bool isInitialized = false;

        bool IMatchAnimationComponent.IsFinished { get { return isFinished; } }
        private bool isFinished = false;

        /// <summary>
        /// Set by the scene before Resume; it chooses which BGM PlayballAnimation starts.
        /// </summary>
        public bool isPromotionMatch = false;

        MatchAnimationScene.ViewMode IMatchAnimationComponent.ViewMode { get { return MatchAnimationScene.ViewMode.Playball; } }

        private Sequence sequence = Sequence.Start;

        /// <summary>
        /// Stays null when the intro prefab fails to load or instantiate, and StartAnimation then
        /// skips straight to Playball.
        /// </summary>
        private Match.IntroAnimation introAnimation = null;
        private GameObject playballObj = null;

        private void Awake()
        {
            Debug.Log("[MatchAnimationPlayballView] Awake");
        }

        private void Start()
        {
            Debug.Log("[MatchAnimationPlayballView] Start");
        }

        public void Prepare()
        {
            Debug.Log("[MatchAnimationPlayballView] Prepare");

            // ScoreBoardController 初期化
            Context.ScoreBoardController.Initialize();

            // チームスキルの情報を取得しておく
            List<TeamSkill> teamSkillList = TeamSkill.CreateSkillList();
            // The skills are loaded into the list here and played later in TeamSkillAnimation.
            Context.UIParts.TeamSkillList.SetSkills(teamSkillList);

            // イントロアニメーションのセット
            SetIntroAnimation();

            // プレイボールのアニメーションをセットする
            var loadObj = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchPlayball");
            if (loadObj != null)
            {
                // Passed a null parent instead of this view's transform. OnModeExit hides this
                // object separately, alongside the view.
                playballObj = GameObjectUtil.Instantiate(loadObj, null);
            }
            else
            {
                Debug.LogError("PreMatchPlayball.prefab is null.");
            }
            if (playballObj != null)
            {
                // UI要素を最前面に表示する
                var canvases = playballObj.GetComponentsInChildren<Canvas>();
                if (canvases != null)
                {
                    foreach (var c in canvases) 
                    {
                        // Pointing each canvas at the shared UI camera makes the banner render
                        // through that camera.
                        c.worldCamera = Context.Cameras.UICamera;
                    }
                }
                else
                {
                    Debug.LogError("There is no canvas in playballObj");
                }

                // Kept hidden until PlayballAnimation shows it.
                playballObj.SetActive(false);
            }
            else
            {
                Debug.LogError("playballObj is null.");
            }

            // Set even when loading failed, because the later steps check for null and advance on
            // their own.
            isInitialized = true;
        }

        private void SetIntroAnimation()
        {
            if (uiCanvas == null)
            {
                Debug.LogError("uiCanvas is null.");
                return;
            }

            var loadPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchIntroGroundAnimation");
            if (loadPrefab == null)
            {
                Debug.LogError("PreMatchIntroAnimation.prefab is null.");
                return;
            }

            var introAnimationObj = GameObjectUtil.Instantiate(loadPrefab, uiCanvas.transform);
            if (introAnimationObj == null)
            {
                Debug.LogError("introAnimationObj is null.");
                return;
            }

            introAnimation = introAnimationObj.GetComponentInChildren<Match.IntroAnimation>();

            // During the tutorial, at the MatchPartAStart step, the intro plays with its
            // isFinalMatch animator flag set.
            if (
                !Tutorial.TutorialData.GetTutorialFinished()
                && Tutorial.TutorialData.IsTutorialProgress(Tutorial.TutorialProgress.MatchPartAStart)
            ) {
                Animator anime = introAnimationObj.GetComponentInChildren<Animator>();
                if (anime != null)
                {
                    anime.SetBool("isFinalMatch", true);
                }
                else
                {
                    Debug.LogError("introAnimator is null.");
                }
            }
        }

        private void SetNext()
        {
            // Finish is terminal. Further calls leave the sequence there, so the enum never runs
            // past its last member.
            if (sequence == Sequence.Finish) { return; }

            sequence++;
            Debug.Log(sequence);
        }

        /// <summary>
        /// Called by the Resume subscription once per distinct sequence value, including the
        /// initial Start value on the first frame.
        /// </summary>
        private void Animation()
        {
            switch (sequence)
            {
                case Sequence.Start:
                    StartAnimation();
                    break;

                case Sequence.Playball:
                    PlayballAnimation();
                    break;

                case Sequence.TeamSkill:
                    TeamSkillAnimation();
                    break;

                case Sequence.Finish:
                    FinishAnimation();
                    break;
            }
        }

        private void StartAnimation()
        {
            if (introAnimation == null)
            {
                // Advancing before returning keeps the sequence moving when the intro is missing.
                SetNext();
                Debug.LogError("introAnimation is null.");
                return;
            }
            // The callback advances only after the intro has finished playing.
            introAnimation.PlayAnimation(() => { SetNext(); });
        }

        private void TeamSkillAnimation()
        {
            // On completion, the skill list is hidden and the score board zooms before the
            // sequence advances to Finish.
            Context.UIParts.TeamSkillList.PlayAnimation(() =>
                {
                    Context.UIParts.TeamSkillList.SetActive(false);
                    Context.ScoreBoardController.ZoomScoreBoard();
                    SetNext(); 
                }
            );
        }

        private void PlayballAnimation()
        {
            // プレイボールのアニメーションを再生する
            if (introAnimation != null)
            {
                introAnimation.gameObject.SetActive(false);
            }
            // Promotion matches get bgm_008; all other matches get bgm_011.
            if (isPromotionMatch)
            {
                AudioManager.I.PlayBgm("bgm_008", true, false);
            }
            else
            {
                AudioManager.I.PlayBgm("bgm_011", true, false);
            }
            Context.ScoreBoardController.SetActive(true);

            if (playballObj == null)
            {
                SetNext();
                Debug.LogError("playballObj is null.");
                return;
            }
            // The banner stays visible for two seconds, after which the timer hides it and
            // advances to TeamSkill. AddTo(this) ties the timer to this component, so destroying
            // the component cancels the pending callback.
            playballObj.SetActive(true);

            // プレイボールのテキストを 2 秒表示する
            Observable
                .Timer(System.TimeSpan.FromSeconds(2f))
                .Subscribe(_ =>
                {
                    playballObj.SetActive(false);
                    SetNext();
                })
                .AddTo(this)
            ;
        }

        private void FinishAnimation()
        {
            // The scene watches IsFinished and moves on to its next view when this turns true.
            isFinished = true;
        }

        public void Resume()
        {
            // Cleared first, so the scene's watcher sees a false value before this view finishes.
            isFinished = false;
            // The Update stream is reduced to changes of the sequence. Animation fires on the
            // first frame with the current value and again each time SetNext changes it, never
            // twice for the same step.
            this.UpdateAsObservable()
                .Select(_ => sequence)
                .DistinctUntilChanged()
                .Subscribe(_ => Animation())
            ;
        }

        public void OnModeEnter()
        {
            // Called by the scene after Resume. Of the UI parts listed, only the team member panel
            // is shown during playball.
            Context.Cameras.SetActiveUICamera(true);
            Context.Cameras.SetActiveCutinCamera(true);
            Context.Cameras.SetActiveStrCamera(false);

            Context.UIParts.Announcer.SetActive(false);
            Context.UIParts.GameSituationLarge.SetActive(false);
            Context.UIParts.GameSituationSmall.SetActive(false);
            Context.UIParts.PlayerStatus.SetActive(false);
            Context.UIParts.TeamMember.SetActive(true);
            Context.UIParts.TodaysPerformance.SetActive(false);

            Context.UIParts.PersonalSkillList.SetActive(false);
            Context.UIParts.TeamSkillList.SetActive(false);

            this.gameObject.SetActive(true);
        }

        public void OnModeExit()
        {
            // The playball object is hidden here in addition to the view itself.
            if (playballObj != null)
            {
                playballObj.SetActive(false);
            }

            this.gameObject.SetActive(false);
        }
    }
}
