/*
 * Hosts the match animation scene and steps it through four views, VS, Playball, ScoreBoard and
 * Result, from a fixed queue. The static ChangeScene overloads build the Argument. SceneStart
 * stores the next-scene intent, fills the static Context shared by all views, prepares data and
 * UI, and watches the current view's IsFinished each frame. Once the rival captain's character
 * assets download, or the download fails, SceneStartCompleted creates the VS view and starts the
 * first switch. Each switch exits the previous view once, prepares the new one, waits for it to be
 * initialized, and then calls Resume and OnModeEnter on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Manager;
using Minerel.Match;

namespace Minerel.Scene
{   
    /// <summary>
    /// MatchAnimation。マッチのアニメーションのシーン
    /// </summary>
    [GUI.SceneManifest("MatchAnimation", IgnoreHistory = true, LoadingScreenType = Minerel.GUI.LoadingScreen.ScreenType.OpaqueWithTips)]
    public class MatchAnimationScene : GUI.SceneBase<MatchAnimationScene, MatchAnimationScene.Argument>
    {
        /// <summary>
        /// Data handed over by the previous scene: the game, the intent to open after the result
        /// screen is touched, the promotion flag for the playball BGM, and the match type for the
        /// VS view.
        /// </summary>
        public class Argument
        {
            public Match.Data.Game game;
            public GUI.Intent nextSceneIntent;
            public bool isPromotionMatch;
            public Match.MatchCommon.MatchType matchType;
        }
        
        /// <summary>
        /// 遷移先
        /// </summary>
        public GUI.Intent NextSceneIntent { get; private set; }
        
        /// <summary>
        /// 表示モード
        /// </summary>
        public enum ViewMode
        {
            /// <summary>
            /// The declaration order does not drive the flow. SetFlow's queue does, and each view
            /// reports its own mode.
            /// </summary>
            VS,
            Playball,
            ScoreBoard,
            Result
        }
        private ViewMode viewMode = ViewMode.VS;
        /// <summary>
        /// Modes still to show; SetNextViewMode dequeues one per switch.
        /// </summary>
        private Queue<ViewMode> flow = new Queue<ViewMode>();

        private bool isInitialized = false;
        /// <summary>
        /// Builds a fresh list on each access, in vs, playball, score board, result order. vsView
        /// stays null until SceneStartCompleted, which runs before the first switch.
        /// </summary>
        private List<IMatchAnimationComponent> SubViews
        {
            get
            {
                List<IMatchAnimationComponent> ret = new List<IMatchAnimationComponent>();
                ret.Add(vsView);
                ret.Add(playballView);
                ret.Add(scoreBoardView);
                ret.Add(resultView);
                return ret;
            }
        }

        [SerializeField] private MatchAnimationPlayballView playballView = null;
        [SerializeField] private MatchAnimationScoreBoardView scoreBoardView = null;
        [SerializeField] private MatchAnimationResultView resultView = null;
        private MatchAnimationVsView vsView = null;

        private IMatchAnimationComponent currentComponent = null;

        /// <summary>
        /// showViewModeList records views already prepared, and exitViewModeList records those
        /// already exited, so each view gets OnModeExit at most once.
        /// </summary>
        private List<ViewMode> showViewModeList = new List<ViewMode>();
        private List<ViewMode> exitViewModeList = new List<ViewMode>();

        [SerializeField] private Cameras cameras = null;
        [SerializeField] private UIParts uiParts = null;
        [SerializeField] private ScoreBoardController scoreBoardController = null;
        [SerializeField] private PickupAnimation pickupAnimation = null;
        [SerializeField] private BitmapFonts fonst = null;

        /// <summary>
        /// 前の画面から遷移できるメソッド
        /// </summary>
        public static void ChangeScene(Match.Data.Game game_, MatchResultScene.Argument result_)
        {
            // Builds an intent to the match result scene that carries result_, and copies its
            // promotion flag and match type.
            var arg = new Argument();
            arg.game = game_;
            arg.nextSceneIntent = new GUI.Intent<MatchResultScene.Argument>(
                typeof(MatchResultScene), result_, GUI.SceneOption.None);
            arg.isPromotionMatch = result_.isPromotionMatch;
            arg.matchType = result_.matchType;
            ChangeScene(arg, GUI.SceneOption.None);
        }

        public static void ChangeScene(Match.Data.Game game_, GUI.Intent nextSceneIntent_)
        {
            // isPromotionMatch is left at its default of false on this path.
            var arg = new Argument();
            arg.game = game_;
            arg.nextSceneIntent = nextSceneIntent_;
            // このメソッドはライバルマッチ用なので StoryMatch を指定する
            arg.matchType = Match.MatchCommon.MatchType.StoryMatch;
            ChangeScene(arg, GUI.SceneOption.None);
        }

        /// <summary>
        /// An empty override, so this scene adds no back-key handling.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
        }

        private void Awake()
        {
        }

        private void OnDestroy()
        {
            // Context is static and shared by every view, so it is cleared when the scene goes
            // away.
            Context.Clear();
        }

        /// <summary>
        /// シーンの開始処理。
        ///
        /// アニメーションに必要な情報を前の画面から取得し、各アニメーション用のコンポーネントの初期化を行い、アニメーションを開始させます。
        /// </summary>
        public override void SceneStart(Argument arg)
        {
            GUI.LoadingScreen.Handler loadingHandler = ModalScreenManager.I.GetLoadingHandler();

            if (loadingHandler != null)
            {
                // The loading screen stays up until SceneStartCompleted hides it.
                loadingHandler.Show(GUI.LoadingScreen.ScreenType.OpaqueWithTips);
            }

            // 遷移先を保存しておく
            NextSceneIntent = arg.nextSceneIntent;

            // マッチで使用するデータの取得
            Match.Data.Game gameData = arg.game;
			// These Context entries must be set before the calls below, because the data, UI and
			// view code reads them through Context.
			Context.GameData = gameData;
            Context.Cameras = cameras;
            Context.UIParts = uiParts;
            Context.ScoreBoardController = scoreBoardController;
            Context.PickupAnimation = pickupAnimation;
            Context.Fonts = fonst;

            // チームとキャラクラスを初期化
            Context.GameData.SetAnimationInfo();
            Context.GameData.CreatePlayerHistory();

            // カメラ,UIパーツを初期化
            Context.Cameras.SetActiveAll(false);
            Context.UIParts.Initialize();
            Context.UIParts.SetActiveAll(false);

            // アニメーションのフローを構築
            SetFlow();

            // サブビューの準備
            PrepareSubViews();

            // 昇格戦かどうか
            playballView.isPromotionMatch = arg.isPromotionMatch;

            // 初期化フラグ
            isInitialized = true;


            // サブビューからのコールバックで影響しない箇所
            // ビュー切り替え開始
            this.UpdateAsObservable()
                .Select(_ => (currentComponent != null && currentComponent.IsFinished))
                .DistinctUntilChanged()
                .Subscribe(a =>
                    {
                        // Only changes pass through, so a switch starts only when the current
                        // view's IsFinished goes from false to true. A newly current view must
                        // read as unfinished on some frame, or its later finish will not be seen.
                        if (a)
                        {
                            SetNextViewMode();
                            Debug.Log(viewMode);
                            StartCoroutine(ChangeViewMode());
                        }
                    }
                );

            // The rival captain's highest-awakening character is downloaded before the first view.
            // Both success and failure continue the same way; a failure is only logged.
            Match.Data.Member captainMember = arg.game.rivalTeam.GetCaptain();

            // ビュー切り替え開始
            if (captainMember != null)
            {
                int characterId = Minerel.Manager.Master.Awakening.GetUpperLimitAwakeningCharacterId(captainMember.character.id);
                List<int> characterIds = new List<int> { characterId };

                Manager.AssetBundleManager.DownloadCharacterAssetsByCharacterIds(characterIds, () =>
                    {
                        SceneStartCompleted(loadingHandler, arg.matchType);
                    },
                    (error) =>
                    {
                        UnityEngine.Debug.LogError("MatchAnimationScene : Faild DownloadCharacterAssetsByCharacterIds");
                        SceneStartCompleted(loadingHandler, arg.matchType);
                    }
                );
            }
            else
            {
                SceneStartCompleted(loadingHandler, arg.matchType);
            }
        }

        private void SceneStartCompleted(GUI.LoadingScreen.Handler loadingHandler, MatchCommon.MatchType matchType)
        {
            var loadObj = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/MatchAnimationVs");
            // The VS view is built here from a prefab rather than serialized, and it is parented
            // under the scene canvas.
            vsView = GameObjectUtil.InstantiateWith<MatchAnimationVsView>(loadObj, Canvas.transform);
			if (vsView != null)
			{
				vsView.InitializeVsView(matchType);
			}

            // Dequeues VS and starts the first switch. Later switches come from the IsFinished
            // watcher.
            SetNextViewMode();
            StartCoroutine(ChangeViewMode());

            if (loadingHandler != null)
            {
                loadingHandler.Hide();
            }
        }
        
        private void SetFlow()
        {
            // The full play order. Result comes last, and its view finishes only through its touch
            // area, which changes the scene.
            flow.Enqueue(ViewMode.VS);
            flow.Enqueue(ViewMode.Playball);
            flow.Enqueue(ViewMode.ScoreBoard);
            flow.Enqueue(ViewMode.Result);
        }

        private void PrepareSubViews()
        {
            // 顔写真の設定
            uiParts.TeamMember.SetCharaImage();

            // チーム情報のセット
            uiParts.GameSituationLarge.SetTeam();
            uiParts.GameSituationSmall.SetTeam();
        }

        private void SetNextViewMode()
        {
            // With an empty queue, the mode stays unchanged.
            if (flow.Count > 0)
            {
                viewMode = flow.Dequeue();
            }
        }

        private IEnumerator ChangeViewMode()
        {
            // SceneStart sets isInitialized before any switch can start, so in practice this wait
            // passes at once.
            yield return new WaitUntil(() => isInitialized);

            // Example, VS to Playball: VS was prepared and not yet exited, so it gets OnModeExit.
            // Playball matches, so it is activated, made current and prepared.
            foreach (var view in SubViews)
            {
                // 次のビュー
                if (view.ViewMode == viewMode)
                {
                    // 活性化
                    SetActiveView(view.ViewMode);

                    // 初期化処理を行う。
                    currentComponent = view;
                    currentComponent.Prepare();

                    // 前処理が終わっていることを保存
                    showViewModeList.Add(view.ViewMode);
                }
                // 前のビューのexit呼出し
                else if (
                    showViewModeList.Contains(view.ViewMode)
                    && !exitViewModeList.Contains(view.ViewMode)
                )
                {
                    view.OnModeExit();

                    // モード終了処理をしたことを保存
                    exitViewModeList.Add(view.ViewMode);
                }
            }

            // 初期化確認
            if (!currentComponent.IsInitialized)
            {
                // Prepare may complete later, so the view must set IsInitialized before Resume can
                // run.
                yield return new WaitUntil(() => currentComponent.IsInitialized);
            }

            // アニメーション開始
            currentComponent.Resume();

            // MatchAnimationScene 側で呼びたい ViewMode 毎の処理はここで呼び出す。
            currentComponent.OnModeEnter();
        }

        private void SetActiveView(ViewMode view)
        {
            // This only activates the GameObject; the views hide themselves in OnModeExit.
            switch (view)
            {
                case ViewMode.VS:
                    vsView.gameObject.SetActive(true);
                    break;

                case ViewMode.Playball:
                    playballView.gameObject.SetActive(true);
                    break;

                case ViewMode.ScoreBoard:
                    scoreBoardView.gameObject.SetActive(true);
                    break;

                case ViewMode.Result:
                    resultView.gameObject.SetActive(true);
                    break;

                default:
                    break;
            }
        }
    }
}
