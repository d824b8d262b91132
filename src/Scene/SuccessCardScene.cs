/*
 * Runs one scene of a card game on top of the shared SuccessCardManager singleton and a
 * StorySession. SceneStart either rebuilds the game by replaying the session's command history
 * into the manager or reuses a game already running, then either jumps to the section clear scene
 * or starts SceneInitialize. Each turn, UpdateUiTurnEnd plays the effects of the chosen cards and
 * switches the UI mode. It then leaves for a match, epilogue or clear scene, or calls PlayEpisode.
 * PlayEpisode chains story episodes through finish callbacks and then UpdateUiTurnStart deals the
 * next hand and lowers the touch block. The nested SelectedCardList holds the current selection,
 * and in tutorial mode TutorialTipsHistory records which commentary series have already been
 * opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.SuccessCardGame;
using Minerel.SuccessCardGame.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Scene
{
    [TipsTag("success")]
    [SceneManifest("SuccessCardGame", LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class SuccessCardScene : SceneBase<SuccessCardScene, StorySession>
    {
        #region SerializeField

        /// <summary>
        /// Card slots on screen. Slot i shows entry i of the manager's hand, and UpdateHand indexes
        /// this array with the hand's indices, so it must be at least as long as any hand the
        /// manager returns.
        /// </summary>
        [SerializeField]
        private ChoiceSuccessCard[] _hand;

        /// <summary>
        /// Shared with SelectedCardList, which shows, rebuilds and removes cut-ins on it by card
        /// index as the selection changes.
        /// </summary>
        [SerializeField]
        private SuccessCardInfomation _cardInfo;

        /// <summary>
        /// Opens the shop. SceneInitialize disables it in tutorial mode, and it is enabled again
        /// only when the shop tips open in ShowTipsAtTurnStart.
        /// </summary>
        [SerializeField]
        private Button _addCardButton;

        /// <summary>
        /// Opens the menu. It is hidden in tutorial mode.
        /// </summary>
        [SerializeField]
        private Button _menuButton;

        /// <summary>
        /// Score display. It is set at once on resume, after a purchase and after an episode
        /// starts, and it is animated after execution, after a bomb and at turn start.
        /// </summary>
        [SerializeField]
        private SuccessCardSceneTotalScore _sceneTotalScore;

        [SerializeField]
        private SuccessNextCards _nextCards;

        [SerializeField]
        private SuccessCardShop _shop;

        [SerializeField]
        private SuccessCardSceneTimeKeeper _timeKeeper;

        /// <summary>
        /// Partner panel used in Nomal mode. It is hidden when special practice starts and
        /// refreshed at each Nomal turn start.
        /// </summary>
        [SerializeField]
        private PracticePartnerCenter _practicePartners;

        /// <summary>
        /// Panel used in Special mode. It holds the special partner, its standing image and the
        /// practice message, and it plays the win episode when special practice finishes.
        /// </summary>
        [SerializeField]
        private SpecialPracticePartner _specialPractice;

        [SerializeField]
        private SuccessCardPartnerStandingImageCenter _successCardPartnerStandingImageCenter;

        /// <summary>
        /// Holds the execution and skip buttons (their handlers are bound in Start), the
        /// selected-card count and the layout for each UI mode.
        /// </summary>
        [SerializeField]
        private SuccessCardAreaController _cardAreaController;

        /// <summary>
        /// Hidden while the scene is in Special mode and shown in Nomal mode.
        /// </summary>
        [SerializeField]
        private GameObject _header;

        [SerializeField]
        private SuccessCardMenu _menu;

        [SerializeField]
        private SuccessCardSceneTutorialAdviser _tutorialAdviser;

        [SerializeField]
        private SuccessCardAnimationPlayer _animationPlayer;

        /// <summary>
        /// Full-screen blocker. It is raised in SceneStart, at turn end and during a purchase, and
        /// lowered at the end of UpdateUiTurnStart or UpdateUiAfterBuy. SceneInitialize waits for
        /// it to go inactive before it shows the first-turn tips.
        /// </summary>
        [SerializeField]
        private Graphic _touchBlock;

        #endregion

        #region Instance Members

        private StorySession _session;

        /// <summary>
        /// Stays true only for a game that starts with no command history. It decides whether the
        /// score is shown at once on entry and whether the game start animation plays.
        /// </summary>
        private bool _newGame = true;
        /// <summary>
        /// Copied from the session in SceneStart. It gates every tutorial dialog, the adviser and
        /// the recommended-card touch blocking.
        /// </summary>
        private bool _tutorialMode;

        /// <summary>
        /// Created only in tutorial mode, so it is null otherwise. Each read in this class sits
        /// behind a _tutorialMode check or on a path that only tutorial mode reaches.
        /// </summary>
        private TutorialTipsHistory _tipsHistory;

        /// <summary>
        /// Either Nomal or Special. It picks the card-area layout, whether the header or the
        /// special panel is visible, and whether turn start refreshes the practice partners or the
        /// special panel.
        /// </summary>
        private SuccessCardSceneMode _uiMode;

        /// <summary>
        /// Set when special practice finishes and cleared by the win-episode callback.
        /// UpdateSpecialPracticeInfo and DelayChangeCharagekiScene wait while it is true, so a
        /// story episode never starts over the win episode.
        /// </summary>
        private bool _specialEpisodePlaying;

        /// <summary>
        /// Set by the skip button so PlayExecutionAnimation still runs UseHand with an empty
        /// selection. UpdateUiTurnStart clears it.
        /// </summary>
        private bool _turnSkip;

        /// <summary>
        /// When true, UpdateUiTurnStart selects the recommended cards itself through AutoPlay and
        /// then ends the turn.
        /// </summary>
        private bool _autoPlay;

        /// <summary>
        /// Created in Start, so the button handlers and turn coroutines that read it rely on Start
        /// having run.
        /// </summary>
        private SelectedCardList _selectedCardList;

        #endregion

        #region Button Events

        /// <summary>
        /// Click handler passed to every slot by UpdateHand and also called by AutoPlay. It toggles
        /// one card's selection, then refreshes everything that depends on the selection. In
        /// tutorial mode it also updates the adviser and the recommended-card blocking.
        /// </summary>
        private void OnClickSelect(ChoiceSuccessCard card)
        {
            if (card.IsSelected)
            {
                _selectedCardList.RemoveCard(card);
            }
            else
            {
                // SelectCard may put the card at the end or the front of the list, or may clear
                // the other selections, depending on which order the manager accepts as a
                // combination.
                _selectedCardList.SelectCard(card);
            }

            card.UpdateCard();
            // Runs after the list has changed, so each slot's same-combination frame is computed
            // against the new selection.
            _selectedCardList.UpdateSameFrame(_hand);

            // In tutorial mode any selection enables execution, because the execution handler
            // itself checks the combination and shows a warning instead. Outside tutorial mode,
            // when passing is not allowed, the button is enabled only for a valid combination.
            // When passing is allowed the button is left as UpdateUiTurnStart set it.
            if (_tutorialMode)
            {
                _cardAreaController.SetExecutionButtonInteractable(_selectedCardList.SelectedCardNumber > 0);
            }
            else if (!PersistentSingleton<SuccessCardManager>.I.IsPossibleToPassThisTurn)
            {
                _cardAreaController.SetExecutionButtonInteractable(PersistentSingleton<SuccessCardManager>.I
                    .HandCombinationConfirmation(_selectedCardList.SelectedCardIndex, false));
            }

            _cardAreaController.SetSelectedCardCount(_selectedCardList.SelectedCardNumber);
            _successCardPartnerStandingImageCenter.SetFocusPartnerStandingImage(_selectedCardList.SelectedCardIndex);
            _sceneTotalScore.UpdatePredictionScore(_selectedCardList.SelectedCardIndex);

            // Highlights the practice partners affected by the selected indices. An empty list is
            // passed when nothing is selected.
            _practicePartners.PickUpPartners(_selectedCardList.SelectedCardIndex);

            if (_uiMode == SuccessCardSceneMode.Special)
            {
                // In Special mode the practice message is visible only while no card is selected.
                _specialPractice.SetPracticeMessageActive(_selectedCardList.SelectedCardNumber == 0);
            }

            // Everything below updates the tutorial adviser, so it is skipped outside tutorial
            // mode.
            if (!_tutorialMode)
            {
                return;
            }

            // The adviser has three states: the default comment when nothing is selected, the
            // execution comment with a finger on the execution button when the selection is a
            // valid combination, and the selecting comment otherwise.
            if (_selectedCardList.SelectedCardNumber == 0)
            {
                _tutorialAdviser.ShowDefaultComment();
            }
            else if (PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                _selectedCardList.SelectedCardIndex, false))
            {
                _tutorialAdviser.ShowExcutionComment();
                _tutorialAdviser.SetGuideFinger(_cardAreaController.GetExecutionButtonObeject());
                // A complete combination needs no further guidance, so the recommended-card effect
                // is not reapplied.
                return;
            }
            else
            {
                _tutorialAdviser.ShowSelectingComment();
                // The first time a bomb card becomes selected and its description has not been
                // shown, the adviser is hidden and a commentary series opens, pointing at the card
                // info panel.
                if (card.Model.BombCard && card.IsSelected && !_tipsHistory.BombDescription)
                {
                    _tutorialAdviser.gameObject.SetActive(false);
                    var data = new List<CommentaryData>
                    {
                        new CommentaryData("successCardBombDescription1", CommentaryPattern.String),
                        new CommentaryData(new List<GameObject> {_cardInfo.gameObject}),
                        new CommentaryData("successCardBombDescription2", CommentaryPattern.String),
                        new CommentaryData("successCardBombDescription3", CommentaryPattern.String)
                    };
                    IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                    {
                        // Runs when the dialog closes. It records the description, switches the
                        // adviser to its next advice keys, shows it again and reapplies the
                        // recommended-card blocking. Once BombDescription is set, that blocking no
                        // longer forces bomb cards first.
                        _tipsHistory.BombDescription = true;
                        _tutorialAdviser.SelectingCommentKey = "successCardAdvice6";
                        _tutorialAdviser.ExcutionCommentKey = "successCardAdvice7";
                        _tutorialAdviser.ShowSelectingComment();
                        _tutorialAdviser.gameObject.SetActive(true);
                        StartCoroutine(SetRecommendHandEffect());
                    });

                    // Returns so the recommended-card effect is not applied while the bomb dialog
                    // is still open; the subscription above applies it when the dialog closes.
                    return;
                }
            }

            // Reached for an empty or still incomplete selection. It moves the guide finger and
            // the touch blocks to the remaining recommended cards.
            StartCoroutine(SetRecommendHandEffect());
        }

        #endregion

        #region Overrides Methods

        /// <summary>
        /// The back key only closes the schedule, menu and shop overlays; it does not leave the
        /// scene.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
            _timeKeeper.CloseSchedule();
            _menu.Close();
            _shop.Close();
        }

        #endregion

        #region Updater Methods

        /// <summary>
        /// Fills the slots from the manager's hand. A null entry hides its slot. When the deck was
        /// reset during the last turn in Nomal mode, the hand from before the reset is shown first.
        /// The code waits for those cards to settle, plays the reset animation, and only then shows
        /// the new hand.
        /// </summary>
        private IEnumerator UpdateHand()
        {
            SuccessCardLogicElapsedState elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();
            List<SuccessPlanningCard> hand;
            if (elapsedState.DeckReset && _uiMode == SuccessCardSceneMode.Nomal)
            {
                // Frees memory before the deck reset animation plays.
                yield return MemoryCleanUp();
                hand = elapsedState.HandBeforeReset;
                for (var i = 0; i < hand.Count; i++)
                {
                    if (hand[i] == null)
                    {
                        _hand[i].HideCard();
                    }
                    else
                    {
                        _hand[i].Init(hand[i], i, OnClickSelect);
                    }
                }

                _nextCards.gameObject.SetActive(true);
                // The next-cards strip is emptied and given the used-deck count recorded at the
                // reset, which the reset animation plays against.
                _nextCards.UpdateNextCards(new List<SuccessPlanningCard>(), 0, elapsedState.UsedDeckCountWhenDeckReset);

                // A slot counts as settled when its card has reached its position or the slot is
                // empty, so hidden slots do not block the wait.
                yield return new WaitUntil(() => _hand.All(h => h.PositionFixed || h.Model == null));
                yield return _animationPlayer.PlayDeckResetAnimation();
            }

            // Always runs, so the current hand replaces the pre-reset hand at the end of a reset.
            hand = PersistentSingleton<SuccessCardManager>.I.Hand;
            for (var i = 0; i < hand.Count; i++)
            {
                if (hand[i] == null)
                {
                    _hand[i].HideCard();
                }
                else
                {
                    _hand[i].Init(hand[i], i, OnClickSelect);
                }
            }
        }

        private IEnumerator UpdateTime()
        {
            // Hands back the time keeper's enumerator rather than wrapping it, so the caller's
            // yield runs the time keeper's update directly.
            return _timeKeeper.UpdateTime();
        }

        /// <summary>
        /// Does nothing in Nomal mode. In Special mode it refreshes the special panel. If the
        /// manager reports the special practice as finished, it plays the finish animation, clears
        /// the board and plays the win episode, and it waits until that episode reports back.
        /// </summary>
        private IEnumerator UpdateSpecialPracticeInfo()
        {
            if (_uiMode == SuccessCardSceneMode.Nomal)
            {
                yield break;
            }

            SuccessCardLogicElapsedState elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();

            yield return _specialPractice.RefreshPartnerInfo();
            if (!elapsedState.SpecialPracticeFinished)
            {
                yield break;
            }

            // Raised before the finish sequence so a story episode queued by PlayEpisode waits for
            // the win episode to end.
            _specialEpisodePlaying = true;
            // Shown once, and only if the special practice introduction was seen. The dialog is
            // not awaited: the finish animation below plays while it is open, and the flag is set
            // when it closes.
            if (_tutorialMode && _tipsHistory.SpecialPractice && !_tipsHistory.SpecialPracticeClear)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardSpecialPracticeClear1", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSpecialPracticeClear2", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSpecialPracticeClear3", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSpecialPracticeClear4", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.SpecialPracticeClear = true;
                });
            }

            yield return _animationPlayer.PlaySpecialPracticeFinishAnimation(_specialPractice);
            _specialPractice.DestroyStandingImageDisplay();
            // The hand is hidden because the special practice is over and the next hand will be
            // dealt at turn start.
            OffAllCards();

            _nextCards.gameObject.SetActive(false);

            _sceneTotalScore.UpdateScoreImmediate();
            // The skip flag passed to the win episode is the same rule DelayChangeCharagekiScene
            // uses: the story finished at least once and event skip is on in the menu. The
            // callback clears the playing flag.
            if (_specialPractice.TryPlayWinEpisode(() => _specialEpisodePlaying = false,
                _session.Story.finishCount > 0 && SuccessCardMenu.EventSkip))
            {
                // When the win episode was started, the card area goes back to Nomal layout. The
                // special panel stays visible only if the manager already has another special
                // practice queued.
                _cardAreaController.SetCardAreaUiMode(SuccessCardSceneMode.Nomal);
                _specialPractice.gameObject.SetActive(PersistentSingleton<SuccessCardManager>.I.GetNextSpecialPractice() != null);
            }

            // Holds the caller until the win-episode callback has cleared the flag.
            yield return new WaitWhile(() => _specialEpisodePlaying);
        }

        #endregion

        #region Initializors

        /// <summary>
        /// Entry point with the story session. It sets up the manager's game state before any UI
        /// runs, then picks the follow-up scene or starts SceneInitialize.
        /// </summary>
        public override void SceneStart(StorySession session)
        {
            _session = session;
            // The touch block stays up until the first UpdateUiTurnStart finishes, so no input
            // reaches the board during setup.
            _touchBlock.gameObject.SetActive(true);
            _tutorialMode = _session.Tutorial;

            SuccessCardCommandHistory.CommandHistoryItem[] commandHistory = _session.CardGameData.CommandHistory;
            if (_tutorialMode)
            {
                _tipsHistory = new TutorialTipsHistory();
                _menuButton.gameObject.SetActive(false);
            }

            // When the manager is not already running this session's game, a new game is started
            // from the session's initial data. The stored command history is then replayed to
            // rebuild the state. For a brand new game that history is empty or null, so the game
            // stays new.
            if (!PersistentSingleton<SuccessCardManager>.I.IsPlayingOf(_session.CardGameData))
            {
                SuccessCardInitialData initialData = _session.CreateInitialData();
                PersistentSingleton<SuccessCardManager>.I.StartGame(initialData, _session.CardGameData);
                SuccessCardResumeAuthority.HistoryReproduction(commandHistory);

                if (_session.CardGameData.CommandHistory != null && _session.CardGameData.CommandHistory.Length != 0)
                {
                    _newGame = false;
                }

                // If the replayed history ends a section at a match exit and the match has not
                // been applied yet, the match tied to the current section is looked up. Its stored
                // result is then fed to the manager. With no match or no stored result, nothing is
                // applied and the turn flow later routes to the match preparation scene.
                if (PersistentSingleton<SuccessCardManager>.I.IsSectionFinish &&
                    PersistentSingleton<SuccessCardManager>.I.MatchExitThisSection && !PersistentSingleton<SuccessCardManager>.I.AfterMatch)
                {
                    SuccessMatch matchSection =
                        session.Matches.Find(a => PersistentSingleton<SuccessCardManager>.I.CheckCurrentSectionById(a.sectionId));

                    if (matchSection != null && session.MatchResults.TryGetValue(matchSection.successMatchId, out bool result))
                    {
                        PersistentSingleton<SuccessCardManager>.I.Match(result);
                    }
                }
            }
            else
            {
                // The manager is already running this session's game (for example, the scene is
                // entered again), so the current state is reused as is.
                _newGame = false;
            }

            // Any result other than Unfinished means the game is already over, so the scene goes
            // straight to the section clear scene and never initializes its own UI.
            switch (PersistentSingleton<SuccessCardManager>.I.GameResult)
            {
                case StoryResultStatus.Unfinished:
                    StartCoroutine(SceneInitialize());
                    break;
                default:
                    SceneBase<SuccessSectionClearScene, StorySession>.ChangeScene(session);
                    break;
            }
        }

        /// <summary>
        /// Unity start hook. It creates the selection list and binds the buttons and shop events.
        /// The turn coroutines read the selection list, so they rely on this having run.
        /// </summary>
        private void Start()
        {
            _selectedCardList = new SelectedCardList(_cardInfo);
            // Each purchase triggers UpdateUiAfterBuy, which blocks touch while the add animation
            // plays.
            _shop.OnClickBuyButtonEvent = shop => StartCoroutine(UpdateUiAfterBuy());
            _cardAreaController.SetExecutionButtonEvent(() =>
            {
                // Presses with nothing selected are ignored. UpdateUiTurnStart may enable this
                // button with an empty selection, and passing goes through the skip button
                // instead.
                if (_selectedCardList.SelectedCardNumber == 0)
                {
                    return;
                }

                // Disabled straight away so the same selection cannot be executed twice while the
                // turn ends.
                _cardAreaController.SetExecutionButtonInteractable(false);
                // In tutorial mode an invalid combination is rejected on the spot. The selection
                // and effects are cleared, the recommended cards are marked again and a warning is
                // shown, so the turn does not end.
                if (_tutorialMode && !PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                        _selectedCardList.SelectedCardIndex, false))
                {
                    _cardAreaController.SetSelectedCardCount(0);
                    _selectedCardList.Reset();
                    SelectedCardList.OffAllSelectedEffect(_hand);
                    StartCoroutine(SetRecommendHandEffect());
                    _tutorialAdviser.SetComment("successCardWarning1");
                }
                else
                {
                    // Hides the guide finger and the adviser before the turn-end sequence starts.
                    _tutorialAdviser.HideGuideFinger();
                    _tutorialAdviser.gameObject.SetActive(false);
                    StartCoroutine(UpdateUiTurnEnd());
                }
            });

            // Skip is honoured only when the manager allows passing this turn. The selection is
            // cleared so UseHand receives an empty index list, and _turnSkip lets
            // PlayExecutionAnimation go on with no cards.
            _cardAreaController.SetSkipButtonEvent(() =>
            {
                if (!PersistentSingleton<SuccessCardManager>.I.IsPossibleToPassThisTurn)
                {
                    return;
                }

                _cardAreaController.SetSelectedCardCount(0);
                _selectedCardList.Reset();
                SelectedCardList.OffAllSelectedEffect(_hand);
                _cardAreaController.SetExecutionButtonInteractable(false);

                _turnSkip = true;
                StartCoroutine(UpdateUiTurnEnd());
            });

            _addCardButton.OnOneClick(() => _shop.Open());
            _menuButton.OnOneClick(() => _menu.Open(_session));
        }

        #endregion

        /// <summary>
        /// Builds the scene's first view and then runs one turn end with nothing selected, which
        /// reaches PlayEpisode and, through it, the first deal. Tutorial schedule and first-turn
        /// tips are opened at the points where their targets are visible.
        /// </summary>
        private IEnumerator SceneInitialize()
        {
            OffAllCards();
            // Picks the UI mode without animation. If special practice started on the last
            // recorded turn, this stays Nomal so the first SetUiMode plays the entry animation.
            SetUiModeImmediate();

            _timeKeeper.Initialize();
            _successCardPartnerStandingImageCenter.HidenAllStandingImage();
            _addCardButton.interactable = !_tutorialMode;
            // Event skip is offered only after the story has been finished at least once, matching
            // the finishCount checks used before episodes.
            _menu.SetEventSkipActive(_session.Story.finishCount > 0);

            if (_uiMode == SuccessCardSceneMode.Special)
            {
                // A resumed game in Special mode refreshes the special panel first, which also
                // plays the finish sequence if the practice already ended.
                yield return UpdateSpecialPracticeInfo();
            }

            // Waits until this scene is current and the loading screen is hidden, so dialogs and
            // animations are not played under the loading screen.
            yield return new WaitWhile(() => PersistentSingleton<SceneManager>.I.CurrentScene != this);
            yield return PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler().WaitForHidden();

            if (_tutorialMode && !_tipsHistory.Schedule)
            {
                // The schedule is drawn at once so the commentary can point at it. The dialog is
                // not awaited, and the flag is set and the schedule closed when it closes.
                _timeKeeper.UpdateTimeImmediate();
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardSchedule1", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSchedule2", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSchedule3", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardSchedule4", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData(new List<GameObject> {_timeKeeper.gameObject}, true),
                    new CommentaryData("successCardSchedule5", CommentaryPattern.String),
                    new CommentaryData("successCardSchedule6", CommentaryPattern.String)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.Schedule = true;
                    _timeKeeper.CloseSchedule();
                });
            }

            if (!_newGame)
            {
                // A resumed game shows its score at once, while a new game's score is built up by
                // the turn animations.
                _sceneTotalScore.UpdateScoreImmediate();
            }

            yield return UpdateTime();
            if (_newGame && !_tutorialMode)
            {
                // The start animation plays only for a new game outside tutorial mode.
                yield return _animationPlayer.PlayGameStartAnimation(_session.Supporter);
            }

            // With nothing selected and _turnSkip false, PlayExecutionAnimation stops early, so
            // this call only sets the UI mode, checks for a section finish and then calls
            // PlayEpisode, which leads to the first deal.
            yield return UpdateUiTurnEnd();
            // Saves the session once the first turn flow has been started.
            _session.Flush();

            // Waits for the first deal to finish (UpdateUiTurnStart lowers the touch block) and
            // for this scene to be current again after any additive episode scenes.
            yield return new WaitWhile(() =>
                _touchBlock.gameObject.activeInHierarchy || PersistentSingleton<SceneManager>.I.CurrentScene != this);

            // First-turn commentary highlights all hand slots. When it closes, the adviser is
            // shown with its first advice keys and FirstTurn is set, which in turn allows the
            // PointGet tips at the next turn end.
            if (_tutorialMode && !_tipsHistory.FirstTurn)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardFirstTurn1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardFirstTurn2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData(_hand.Select(h => h.gameObject).ToList(), true, true,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardFirstTurn3", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardFirstTurn4", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside)
                };

                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tutorialAdviser.gameObject.SetActive(true);
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice1";
                    _tutorialAdviser.ExcutionCommentKey = "successCardAdvice2";
                    _tutorialAdviser.ShowDefaultComment();
                    _tipsHistory.FirstTurn = true;
                });
            }
        }

        #region Coroutin

        /// <summary>
        /// Updates the mode after a turn. If special practice started this turn, it hides the
        /// partners, switches to Special layout and music, and plays the entry animation. If
        /// special practice finished, it returns to Nomal layout and music. Memory is cleaned up in
        /// every case.
        /// </summary>
        private IEnumerator SetUiMode()
        {
            SuccessCardLogicElapsedState elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();

            if (elapsedState.SpecialPracticeStarted)
            {
                // The partners are hidden before the mode flag changes, so the Special layout is
                // never drawn with the Nomal partners still on screen.
                yield return _practicePartners.HideAllPartner();
                _uiMode = SuccessCardSceneMode.Special;

                _cardAreaController.SetCardAreaUiMode(_uiMode);
                _header.SetActive(false);
                _nextCards.gameObject.SetActive(false);
                _specialPractice.gameObject.SetActive(true);
                PersistentSingleton<AudioManager>.I.PlayBgm(BgmFile.Test22, true, false);

                yield return PlaySpecialPracticeEntryAnimation();
                // Starts unloading assets left over from the Nomal board. MemoryCleanUp below does
                // a full collection and unload as well.
                Resources.UnloadUnusedAssets();
            }
            else if (elapsedState.SpecialPracticeFinished)
            {
                _uiMode = SuccessCardSceneMode.Nomal;

                _cardAreaController.SetCardAreaUiMode(_uiMode);
                _header.SetActive(true);
                _specialPractice.gameObject.SetActive(false);
                // The partner refresh is started without waiting, so the turn flow continues while
                // it runs.
                StartCoroutine(_practicePartners.UpdateAllPartner());
                PersistentSingleton<AudioManager>.I.PlayBgm(BgmFile.Test4, true, false);
            }

            yield return MemoryCleanUp();
        }

        /// <summary>
        /// Sets the mode on scene entry without animation. Nomal is used when the manager is not in
        /// special practice, or when the practice has just started (so SetUiMode plays the entry
        /// later). Only an ongoing practice starts the scene in Special mode with its partner set.
        /// </summary>
        private void SetUiModeImmediate()
        {
            SuccessCardLogicElapsedState elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();
            if (!PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode || elapsedState.SpecialPracticeStarted)
            {
                _uiMode = SuccessCardSceneMode.Nomal;

                _cardAreaController.SetCardAreaUiMode(_uiMode);
                _header.SetActive(true);
                _specialPractice.gameObject.SetActive(false);
            }
            else
            {
                _uiMode = SuccessCardSceneMode.Special;

                _specialPractice.SetNewPartner(PersistentSingleton<SuccessCardManager>.I.SuccessSpecialPracticePartner);
                _cardAreaController.SetCardAreaUiMode(_uiMode);
                _header.SetActive(false);
                _specialPractice.gameObject.SetActive(true);
            }

            // Music is chosen from the manager's IsSpecialPracticeMode, not from _uiMode. The enum
            // value is formatted to three digits after the prefix, so a value of 7 becomes
            // bgm_007.
            string bgmName = $"bgm_{(PersistentSingleton<SuccessCardManager>.I.IsSpecialPracticeMode ? BgmFile.Test22 : BgmFile.Test4):D3}";
            PersistentSingleton<AudioManager>.I.PlayBgm(bgmName, true, false);
        }

        /// <summary>
        /// Hides every slot. It is used before the first deal, after a special practice ends and
        /// before the special entry animation.
        /// </summary>
        private void OffAllCards()
        {
            foreach (ChoiceSuccessCard card in _hand)
            {
                card.HideCard();
            }
        }

        /// <summary>
        /// Chains episodes through FinishCallback. Every prologue is played first, each calling
        /// back into this method when it ends. Then each event is played the same way. When neither
        /// remains, the next turn starts. Each call starts at most one episode, so the chain
        /// advances one episode per callback.
        /// </summary>
        private void PlayEpisode()
        {
            SuccessEventOracle.SuccessEvent prologEpisode = PersistentSingleton<SuccessCardManager>.I.GetProlog();
            if (prologEpisode != null)
            {
                prologEpisode.CharagekiParameter.FinishCallback = PlayEpisode;

                StartCoroutine(DelayChangeCharagekiScene(prologEpisode));
                return;
            }

            SuccessEventOracle.SuccessEvent episode = PersistentSingleton<SuccessCardManager>.I.GetEvent();
            if (episode == null)
            {
                StartCoroutine(UpdateUiTurnStart());
                return;
            }

            episode.CharagekiParameter.FinishCallback = PlayEpisode;

            StartCoroutine(DelayChangeCharagekiScene(episode));
            // Runs right after the event coroutine starts, before the episode scene loads, so the
            // score already reflects the event when the scene returns.
            _sceneTotalScore.UpdateScoreImmediate();
        }

        /// <summary>
        /// Plays the encounter animation and any tutorial tips, then either skips the episode or
        /// loads it. Skipping calls FinishCallback directly, which re-enters PlayEpisode without
        /// loading a scene. Otherwise the episode scene is loaded additively behind an opaque
        /// loading screen.
        /// </summary>
        private IEnumerator DelayChangeCharagekiScene(SuccessEventOracle.SuccessEvent episode)
        {
            // Waits for a special-practice win episode to finish so the two scenes do not overlap.
            yield return new WaitWhile(() => _specialEpisodePlaying);
            yield return _animationPlayer.PlayEventEncount(episode.EpisodeCategory);
            if (_tutorialMode)
            {
                yield return ShowTipsBeforeEvent();
            }

            if (_session.Story.finishCount > 0 && SuccessCardMenu.EventSkip)
            {
                bool skip = false;
                // The dialog's value is inverted into skip, so a false result skips the episode
                // and a true result plays it.
                yield return SuccessEventSkipDialog.OpenAsObservable(episode.EpisodeId)
                    .Do(b => skip = !b).StartAsCoroutine();
                if (skip)
                {
                    episode.CharagekiParameter.FinishCallback();
                    yield break;
                }
            }

            yield return MemoryCleanUp();

            // The loading handler is disposed when the using block ends, after the episode scene
            // change has been requested.
            using (LoadingScreen.Handler loadingScreenHandler =
                PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler(LoadingScreen.ScreenType
                    .OpaqueWithTips))
            {
                yield return loadingScreenHandler.WaitForShown();
                // Waits for any pending scene request to clear before requesting the additive
                // episode scene.
                yield return new WaitWhile(() => PersistentSingleton<SceneManager>.I.Requesting);
                SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(episode.CharagekiParameter,
                    SceneOption.Additive);
            }
        }

        /// <summary>
        /// Applies the turn's selection. It hides the standing images, sends the selected indices
        /// to UseHand, saves the session, and animates the score and partners, or updates the
        /// special panel. Exploded bombs are then removed and the board is updated again from the
        /// after-bomb state. With nothing selected and no skip it stops right after hiding the
        /// images.
        /// </summary>
        private IEnumerator PlayExecutionAnimation()
        {
            _successCardPartnerStandingImageCenter.HidenAllStandingImage();
            if (_uiMode == SuccessCardSceneMode.Special)
            {
                _specialPractice.SetStandingImageDisplayActive(false);
            }

            if (_selectedCardList.SelectedCardNumber <= 0 && !_turnSkip)
            {
                yield break;
            }

            SelectedCardList.OffAllSelectedEffect(_hand);
            // Hides the used cards but keeps the list: SelectedCardIndex is still read for UseHand
            // and the animation below, and UpdateUiTurnStart resets it.
            _selectedCardList.OffAllSelectedCard();

            PersistentSingleton<SuccessCardManager>.I.UseHand(_selectedCardList.SelectedCardIndex);

            // Saves the session right after UseHand changes the game state, before the animations
            // play.
            _session.Flush();
            yield return _animationPlayer.PlayExecutionAnimation(_selectedCardList.SelectedCardIndex);

            SuccessCardLogicElapsedState elapsedState = PersistentSingleton<SuccessCardManager>.I.GetElapsedState();
            if (elapsedState.SpecialPractice == null)
            {
                // The score animation runs alongside the partner update, and the turn waits for
                // both before going on.
                Coroutine scoreUpdate = StartCoroutine(_sceneTotalScore.UpdateScore(elapsedState.ScoreAfterUseHand));
                yield return _practicePartners.UpdateAllPartner(elapsedState.PracticesAfterUseHand);
                yield return scoreUpdate;
            }
            else
            {
                yield return UpdateSpecialPracticeInfo();
            }

            if (elapsedState.BombExplosion != null)
            {
                // Each exploded bomb's slot is found by matching the card model, so it is hidden
                // even though its position may have changed.
                foreach (SuccessPlanningCard bomb in elapsedState.BombExplosion)
                {
                    _hand.First(h => h.Model == bomb).HideCard();
                }
            }

            yield return _animationPlayer.PlayBombExplosionAnimation();
            // The after-bomb update is skipped in special practice, when the after-bomb score is
            // empty, or when there are no after-bomb practices. Otherwise the score animates
            // without being awaited while the partner update is awaited.
            if (elapsedState.SpecialPractice != null || elapsedState.ScoreAfterBomb.Empty ||
                elapsedState.PracticesAfterBomb == null)
            {
                yield break;
            }

            StartCoroutine(this._sceneTotalScore.UpdateScore(elapsedState.ScoreAfterBomb));
            yield return _practicePartners.UpdateAllPartner(elapsedState.PracticesAfterBomb);
        }

        /// <summary>
        /// Loads the special partner into the panel, clears the board, refreshes the panel and
        /// plays the entry animation with the session's special deck. In tutorial mode, the first
        /// time, a commentary series opens without being awaited.
        /// </summary>
        private IEnumerator PlaySpecialPracticeEntryAnimation()
        {
            _specialPractice.SetNewPartner(PersistentSingleton<SuccessCardManager>.I.SuccessSpecialPracticePartner);
            OffAllCards();
            yield return _specialPractice.RefreshPartnerInfo();

            if (_tutorialMode && !_tipsHistory.SpecialPractice)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("17", CommentaryPattern.Image, false, true),
                    new CommentaryData("successCardSpecialPractice1", CommentaryPattern.String),
                    new CommentaryData("successCardSpecialPractice2", CommentaryPattern.String),
                    new CommentaryData("successCardSpecialPractice3", CommentaryPattern.String)
                };
                var disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.SpecialPractice = true;
                });
            }

            yield return _animationPlayer.PlaySpecialPracticeEntryAnimation(_session.GetSpecialDeckList(),
                _session.Supporter);
        }

        /// <summary>
        /// Deals the hand, refreshes the next-cards strip, and waits until every slot has reached
        /// its position.
        /// </summary>
        private IEnumerator PlayDealHandAnimation()
        {
            yield return UpdateHand();
            _nextCards.gameObject.SetActive(true);
            _nextCards.UpdateNextCards();
            // Unlike UpdateHand's reset wait, empty slots are not excluded here, so this relies on
            // hidden slots reporting PositionFixed.
            yield return new WaitUntil(() => _hand.All(h => h.PositionFixed));
        }

        #endregion

        #region Updater

        /// <summary>
        /// Ends a turn. It applies the selection, shows any tutorial tips tied to the result and
        /// updates the mode. Then it either leaves the card game when the section is finished or
        /// updates the schedule and hands control to PlayEpisode. The touch block stays up until
        /// the next turn start.
        /// </summary>
        private IEnumerator UpdateUiTurnEnd()
        {
            _touchBlock.gameObject.SetActive(true);

            yield return PlayExecutionAnimation();

            // These two tip series are awaited here, unlike most others, so the mode change below
            // waits until they close. PointGet follows FirstTurn and ActionResult follows Action.
            if (_tutorialMode && _tipsHistory.FirstTurn && !_tipsHistory.PointGet)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData(new List<GameObject> {_sceneTotalScore.gameObject}),
                    new CommentaryData("successCardPointGet1", CommentaryPattern.String),
                    new CommentaryData("successCardPointGet2", CommentaryPattern.String),
                    new CommentaryData("successCardPointGet3", CommentaryPattern.String)
                };
                yield return TutorialCommentaryDialog.OpenAsObservable(data).Do(_ => { _tipsHistory.PointGet = true; })
                    .StartAsCoroutine();
            }

            if (_tutorialMode && _tipsHistory.Action && !_tipsHistory.ActionResult)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardActionResult1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Bottom, true),
                    new CommentaryData("successCardActionResult2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Bottom, true),

                    new CommentaryData("successCardActionResult3", CommentaryPattern.String, true, false,
                        CommentaryPosition.Bottom, true)
                };

                yield return TutorialCommentaryDialog.OpenAsObservable(data)
                    .Do(_ => { _tipsHistory.ActionResult = true; }).StartAsCoroutine();
            }

            yield return SetUiMode();

            // Waits until this scene is current and no scene request is pending, so the next scene
            // change is not lost behind one still in progress.
            yield return new WaitUntil(() => PersistentSingleton<SceneManager>.I.CurrentScene == this);
            yield return new WaitWhile(() => PersistentSingleton<SceneManager>.I.Requesting);

            // When the section is finished, sound effects stop and tutorial clear tips are
            // awaited. The scene then goes to match preparation, to the epilogue, or to the clear
            // scene.
            if (PersistentSingleton<SuccessCardManager>.I.IsSectionFinish)
            {
                PersistentSingleton<AudioManager>.I.StopSe();

                if (_tutorialMode)
                {
                    var data = new List<CommentaryData>
                    {
                        new CommentaryData("successCardSectionClear1", CommentaryPattern.String, false),
                        new CommentaryData("successCardSectionClear2", CommentaryPattern.String, false),
                        new CommentaryData("successCardSectionClear3", CommentaryPattern.String, false),
                        new CommentaryData("successCardSectionClear4", CommentaryPattern.String, false)
                    };
                    yield return TutorialCommentaryDialog.OpenAsObservable(data).StartAsCoroutine();
                }

                // A match that ends this section and has not yet been played goes to match
                // preparation. If there is a pre-match episode, that episode is played first in an
                // additive scene and carries the preparation scene as its next intent.
                if (PersistentSingleton<SuccessCardManager>.I.MatchExitThisSection && !PersistentSingleton<SuccessCardManager>.I.AfterMatch)
                {
                    CharagekiParameter matchBeforeEpisode = PersistentSingleton<SuccessCardManager>.I.GetMatchBeforEvent();
                    if (matchBeforeEpisode == null)
                    {
                        SceneBase<SuccessMatchPreparationScene, StorySession>.ChangeScene(_session);
                    }
                    else
                    {
                        matchBeforeEpisode.NextSceneIntent = SceneBase<SuccessMatchPreparationScene, StorySession>.CreateIntent(_session);
                        SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(matchBeforeEpisode,
                            SceneOption.Additive);
                    }

                    yield break;
                }

                CharagekiParameter sectionEpilogue = PersistentSingleton<SuccessCardManager>.I.GetEpilog();
                // When there is an epilogue, only the epilogue is requested. Its NextSceneIntent
                // carries the game on to the clear scene.
                if (sectionEpilogue != null)
                {
                    sectionEpilogue.NextSceneIntent = SceneBase<SuccessSectionClearScene, StorySession>.CreateIntent(_session);
                    SceneBase<CharagekiMainScene, CharagekiParameter>.ChangeScene(sectionEpilogue);
                    yield break;
                }

                SceneBase<SuccessSectionClearScene, StorySession>.ChangeScene(_session);
                yield break;
            }

            // The schedule is updated before the episodes of this turn play.
            yield return UpdateTime();
            PlayEpisode();
        }

        /// <summary>
        /// Starts a turn once this scene is current and the loading screen is hidden. It animates
        /// the score, clears the selection and deals the hand. It refreshes the partners or the
        /// special panel, enables execution when passing is allowed and lowers the touch block.
        /// Then it opens turn-start tips and, if auto play is on, plays the turn itself.
        /// </summary>
        private IEnumerator UpdateUiTurnStart()
        {
            yield return new WaitWhile(() => PersistentSingleton<SceneManager>.I.CurrentScene != this);
            yield return PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler().WaitForHidden();

            // The score is animated only while its object is visible, and the deal does not wait
            // for it.
            if (_sceneTotalScore.gameObject.activeInHierarchy)
            {
                StartCoroutine(_sceneTotalScore.UpdateScore());
            }

            // Clears the list without touching the cards' IsSelected flags; the dealt cards are
            // then initialised by UpdateHand.
            _selectedCardList.Reset();
            yield return PlayDealHandAnimation();
            if (_tutorialMode)
            {
                StartCoroutine(SetRecommendHandEffect());
            }

            if (_uiMode == SuccessCardSceneMode.Nomal)
            {
                yield return _practicePartners.UpdateAllPartner();
            }
            else
            {
                _specialPractice.SetStandingImageDisplayActive(true);
                _specialPractice.SetPracticeMessageActive(true);
            }

            _successCardPartnerStandingImageCenter.ShowAllPartners();

            // When passing is allowed, execution is enabled even with nothing selected. The
            // execution handler ignores that case, so the skip button is the way to pass.
            if (PersistentSingleton<SuccessCardManager>.I.IsPossibleToPassThisTurn)
            {
                _cardAreaController.SetExecutionButtonInteractable(true);
            }

            _turnSkip = false;

            // Lowering the block also ends SceneInitialize's wait before the first-turn tips.
            _touchBlock.gameObject.SetActive(false);

            ShowTipsAtTurnStart();

            if (!_autoPlay)
            {
                yield break;
            }

            // AutoPlay only selects cards; the turn-end sequence is started here instead of by the
            // execution button.
            yield return AutoPlay();
            StartCoroutine(UpdateUiTurnEnd());
        }

        /// <summary>
        /// Controls which cards a tutorial player may tap. In free play or Special mode every card
        /// is unblocked. Otherwise the guide finger is put on the first unselected recommended card
        /// and every other unselected card is blocked. With nothing left to recommend it stops
        /// after hiding the finger, leaving the touch blocks unchanged.
        /// </summary>
        private IEnumerator SetRecommendHandEffect()
        {
            _tutorialAdviser.HideGuideFinger();

            if (_tipsHistory.FreePlay || _uiMode == SuccessCardSceneMode.Special)
            {
                foreach (ChoiceSuccessCard hand in _hand)
                {
                    hand.SetTouchBlock(false);
                }

                yield break;
            }

            // Already selected cards are dropped from the recommendation, so the finger moves on
            // to the next card still to pick.
            List<int> recommend =
                PersistentSingleton<SuccessCardManager>.I.GetRecommendHandCombination().Where(index =>
                    !_hand[index].IsSelected).ToList();

            if (!recommend.Any())
            {
                yield break;
            }

            // Waits for the recommended cards to settle so the finger is placed on their final
            // position.
            yield return new WaitUntil(() => recommend.All(i => _hand[i].PositionFixed));

            _tutorialAdviser.SetGuideFinger(recommend.Select(index => _hand[index].gameObject).First());
            foreach (ChoiceSuccessCard hand in _hand)
            {
                if (hand.IsSelected)
                {
                    continue;
                }

                if (recommend.Contains(hand.Index))
                {
                    // While any bomb is in hand and its description has not been shown, only
                    // recommended bomb cards are touchable. For example, with slots 0 (bomb) and 2
                    // recommended, slot 0 is open and slot 2 is blocked until the bomb description
                    // has been shown.
                    if (_hand.Any(h => h.Model != null && h.Model.BombCard) && !_tipsHistory.BombDescription)
                    {
                        hand.SetTouchBlock(!hand.Model.BombCard);
                    }
                    else
                    {
                        hand.SetTouchBlock(false);
                    }
                }
                else
                {
                    hand.SetTouchBlock(true);
                }
            }
        }

        /// <summary>
        /// Handles a shop purchase. It blocks touch, saves the session, sets the score at once,
        /// plays the add-card animation and refreshes the next cards before unblocking.
        /// </summary>
        private IEnumerator UpdateUiAfterBuy()
        {
            _touchBlock.gameObject.SetActive(true);
            _session.Flush();
            _sceneTotalScore.UpdateScoreImmediate();
            yield return _animationPlayer.PlayAddCardAnimation();
            _nextCards.UpdateNextCards();

            _touchBlock.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _session = null;
        }

        /// <summary>
        /// Selects each recommended index through OnClickSelect, as a tap would, with half a second
        /// between picks. The turn itself is ended by the caller.
        /// </summary>
        private IEnumerator AutoPlay()
        {
            List<int> recommand = PersistentSingleton<SuccessCardManager>.I.GetRecommendHandCombination();

            foreach (int index in recommand)
            {
                OnClickSelect(_hand[index]);
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Aborts the session's game through SuccessManager and goes straight to the clear scene.
        /// </summary>
        public void GiveupGame()
        {
            SuccessManager.AbortGame(_session);

            SceneBase<SuccessClearScene, StorySession>.ChangeScene(_session);
        }

        /// <summary>
        /// Picks at most one tutorial series per turn start through an else-if chain, so earlier
        /// branches take priority. Most branches require the flags of earlier lessons: bomb
        /// cancellation needs the bomb description, the action lesson needs the cancellation, and
        /// the shop needs the action lesson. Dialogs are not awaited, and each flag is set when its
        /// dialog closes, except in the shop branch.
        /// </summary>
        private void ShowTipsAtTurnStart()
        {
            if (PersistentSingleton<SuccessCardManager>.I.GetRecommendHandCombination().Count > 1 && _tutorialMode &&
                !_tipsHistory.SameColor)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("16", CommentaryPattern.Image, false, true),
                    new CommentaryData("successCardSameColor1", CommentaryPattern.String),
                    new CommentaryData(_hand.Select(h => h.gameObject).ToList(), false, true,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardSameColor2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice3";
                    _tutorialAdviser.SelectingCommentKey = "successCardAdvice3";
                    _tutorialAdviser.ExcutionCommentKey = "successCardAdvice2";
                    _tutorialAdviser.ShowDefaultComment();
                    _tutorialAdviser.gameObject.SetActive(true);
                    _tipsHistory.SameColor = true;
                });
            }
            else if (PersistentSingleton<SuccessCardManager>.I.GetPartnerNow().Count > 1 && _tutorialMode &&
                     !_tipsHistory.PracticePartners)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardPracticePartners1", CommentaryPattern.String),
                    new CommentaryData(new List<GameObject> {_practicePartners.gameObject}),
                    new CommentaryData("successCardPracticePartners2", CommentaryPattern.String),
                    new CommentaryData("successCardPracticePartners3", CommentaryPattern.String),
                    new CommentaryData("successCardPracticePartners4", CommentaryPattern.String)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice4";
                    _tutorialAdviser.SelectingCommentKey = "successCardAdvice4";
                    _tutorialAdviser.ExcutionCommentKey = "successCardAdvice2";
                    _tutorialAdviser.ShowDefaultComment();
                    _tutorialAdviser.gameObject.SetActive(true);
                    _tipsHistory.PracticePartners = true;
                });
            }
            else if (_addCardButton.gameObject.activeInHierarchy && _tutorialMode && _tipsHistory.Action &&
                     !_tipsHistory.Shop)
            {
                // The shop branch sets its flags straight away and does not subscribe. Enabling
                // the add-card button and FreePlay here means the following SetRecommendHandEffect
                // unblocks every card.
                var data = new List<CommentaryData>
                {
                    new CommentaryData(new List<GameObject> {_addCardButton.gameObject}, false, true,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardShop1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),

                    new CommentaryData("successCardShop2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),

                    new CommentaryData("successCardShop3", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardShop4", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),

                    new CommentaryData("18", CommentaryPattern.Image, false, true),
                    new CommentaryData("successCardShop5", CommentaryPattern.String),
                    new CommentaryData("successCardShop6", CommentaryPattern.String)
                };
                TutorialCommentaryDialog.Open(data);
                _addCardButton.interactable = true;
                _tipsHistory.Shop = true;
                _tipsHistory.FreePlay = true;
                StartCoroutine(SetRecommendHandEffect());
            }
            else if (PersistentSingleton<SuccessCardManager>.I.Hand.Any(c => c.BombCard) && _tutorialMode &&
                     !_tipsHistory.Bomb)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData(_hand.Where(c => c.Model.BombCard).Select(h => h.gameObject).ToList(), false,
                        true, CommentaryPosition.Upside),
                    new CommentaryData("successCardBomb1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardBomb2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardBomb3", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardBomb4", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.Bomb = true;
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice5";
                    _tutorialAdviser.ShowDefaultComment();
                    _tutorialAdviser.gameObject.SetActive(true);
                });
            }
            else if (PersistentSingleton<SuccessCardManager>.I.Hand.All(c => !c.BombCard) && _tutorialMode &&
                     _tipsHistory.BombDescription && !_tipsHistory.BombCancellation)
            {
                // Shown once every bomb has left the hand after its description. It points at the
                // currently recommended cards.
                var data = new List<CommentaryData>
                {
                    new CommentaryData(
                        PersistentSingleton<SuccessCardManager>.I.GetRecommendHandCombination()
                            .Select(i => _hand[i].gameObject).ToList(), false, true, CommentaryPosition.Upside),
                    new CommentaryData("successCardBombCancellation1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.BombCancellation = true;
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice9";
                    _tutorialAdviser.SelectingCommentKey = "successCardAdvice9";
                    _tutorialAdviser.ExcutionCommentKey = "successCardAdvice2";
                    _tutorialAdviser.ShowDefaultComment();
                    _tutorialAdviser.gameObject.SetActive(true);
                });
            }
            else if (PersistentSingleton<SuccessCardManager>.I.Hand.Any(c => c.ActionCard) && _tutorialMode &&
                     _tipsHistory.BombCancellation && !_tipsHistory.Action)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData(_hand.Where(c => c.Model.ActionCard).Select(h => h.gameObject).ToList(), false,
                        true, CommentaryPosition.Upside),
                    new CommentaryData("successCardAction1", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardAction2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside)
                };
                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.Action = true;
                    _tutorialAdviser.DefaultCommentKey = "successCardAdvice8";
                    _tutorialAdviser.SelectingCommentKey = "successCardAdvice8";
                    _tutorialAdviser.ExcutionCommentKey = "successCardAdvice2";
                    _tutorialAdviser.ShowDefaultComment();
                    _tutorialAdviser.gameObject.SetActive(true);
                });
            }
            else if (_uiMode == SuccessCardSceneMode.Special && _tutorialMode && _tipsHistory.SpecialPractice &&
                     !_tipsHistory.SpecialPracticeFirstTurn)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardSpecialPracticeFirstTurn1", CommentaryPattern.String, false, false,
                        CommentaryPosition.Upside, true),
                    new CommentaryData(_hand.Select(h => h.gameObject).ToList(), false, true,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardSpecialPracticeFirstTurn2", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardSpecialPracticeFirstTurn3", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData("successCardSpecialPracticeFirstTurn4", CommentaryPattern.String, true, false,
                        CommentaryPosition.Upside),
                    new CommentaryData(new List<GameObject> {_specialPractice.ClearTargetObject}),
                    new CommentaryData("successCardSpecialPracticeFirstTurn5", CommentaryPattern.String),
                    new CommentaryData("successCardSpecialPracticeFirstTurn6", CommentaryPattern.String),
                    new CommentaryData("successCardSpecialPracticeFirstTurn7", CommentaryPattern.String),
                    new CommentaryData("successCardSpecialPracticeFirstTurn8", CommentaryPattern.String)
                };

                IDisposable disposable = TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
                {
                    _tipsHistory.SpecialPracticeFirstTurn = true;
                });
            }
        }

        /// <summary>
        /// Before the first tutorial episode it shows the story-event series. After a cleared
        /// special practice it shows a second series once. Both are awaited so the episode loads
        /// only after they close.
        /// </summary>
        private IEnumerator ShowTipsBeforeEvent()
        {
            if (_tutorialMode && !_tipsHistory.StoryEvent)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardStoryEvent1", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, false),

                    new CommentaryData("successCardStoryEvent2", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, false),

                    new CommentaryData("successCardStoryEvent3", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, false),
                    new CommentaryData("successCardStoryEvent4", CommentaryPattern.String, false, false,
                        CommentaryPosition.Bottom, false)
                };

                yield return TutorialCommentaryDialog.OpenAsObservable(data).Do(_ => { _tipsHistory.StoryEvent = true; })
                    .StartAsCoroutine();
            }
            else if (_tutorialMode && _tipsHistory.SpecialPracticeClear && !_tipsHistory.StoryEventAfterSpecialPractice)
            {
                var data = new List<CommentaryData>
                {
                    new CommentaryData("successCardStoryEventAfterSpecialPractice1", CommentaryPattern.String, false,
                        false, CommentaryPosition.Bottom, false),
                    new CommentaryData("successCardStoryEventAfterSpecialPractice2", CommentaryPattern.String, false,
                        false, CommentaryPosition.Bottom, false),
                    new CommentaryData("successCardStoryEventAfterSpecialPractice3", CommentaryPattern.String, false,
                        false, CommentaryPosition.Bottom, false),
                    new CommentaryData("successCardStoryEventAfterSpecialPractice4", CommentaryPattern.String, false,
                        false, CommentaryPosition.Bottom, false)
                };

                yield return TutorialCommentaryDialog.OpenAsObservable(data)
                    .Do(_ => { _tipsHistory.StoryEventAfterSpecialPractice = true; }).StartAsCoroutine();
            }
        }

        /// <summary>
        /// Collects managed garbage before and after unloading unused assets. The first collection
        /// lets assets referenced only by dead objects count as unused, and the second collection
        /// reclaims what the unload released.
        /// </summary>
        private static IEnumerator MemoryCleanUp()
        {
            GC.Collect();
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        #endregion

        /// <summary>
        /// Values start at 1, so a default zero is neither mode.
        /// </summary>
        public enum SuccessCardSceneMode
        {
            Nomal = 1,
            Special = 2
        }

        /// <summary>
        /// One flag per tutorial series or stage, each set once that series has been shown or the
        /// stage reached. Several tip conditions read earlier flags, which sets the order of the
        /// lessons.
        /// </summary>
        private class TutorialTipsHistory
        {
            public bool Schedule;
            public bool FirstTurn;
            public bool PointGet;
            public bool StoryEvent;
            public bool StoryEventAfterSpecialPractice;
            public bool SameColor;
            public bool PracticePartners;
            public bool Bomb;
            public bool BombCancellation;
            public bool BombDescription;
            public bool Action;
            public bool ActionResult;
            public bool Shop;
            public bool SpecialPractice;
            public bool SpecialPracticeFirstTurn;
            public bool SpecialPracticeClear;
            /// <summary>
            /// Once set, SetRecommendHandEffect stops blocking any card.
            /// </summary>
            public bool FreePlay;
        }

        /// <summary>
        /// The ordered selection. Order matters because the indices are passed to
        /// HandCombinationConfirmation in list order, and SelectCard tries adding a card at the end
        /// and at the front. It also keeps the card info cut-ins in step with the list.
        /// </summary>
        private class SelectedCardList
        {
            private readonly List<ChoiceSuccessCard> _cardList;
            private readonly SuccessCardInfomation _cardInfo;

            public SelectedCardList(SuccessCardInfomation cardInfo)
            {
                _cardInfo = cardInfo;
                _cardList = new List<ChoiceSuccessCard>();
            }

            public int SelectedCardNumber => _cardList.Count;

            public List<int> SelectedCardIndex => _cardList.Select(card => card.Index).ToList();

            /// <summary>
            /// Tries three ways to add a card. Take a list holding slot 2 and a tap on slot 4. It
            /// tries [2,4] first. If that is rejected it tries [4,2] and, if accepted, replaces the
            /// list and rebuilds the cut-ins. If both are rejected, the old cards are deselected
            /// and the list restarts as [4]. The first card of an empty list is always accepted.
            /// </summary>
            public void SelectCard(ChoiceSuccessCard card)
            {
                var candidate = new List<ChoiceSuccessCard>(_cardList) {card};

                if (_cardList.Count == 0 || PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                        candidate.Select(a => a.Index).ToList(), true))
                {
                    _cardList.Add(card);
                    _cardInfo.ShowCutIn(card.Index);
                }
                else
                {
                    candidate = new List<ChoiceSuccessCard> {card};
                    candidate.AddRange(_cardList);
                    if (PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                            candidate.Select(a => a.Index).ToList(), true))
                    {
                        _cardList.Clear();
                        _cardList.AddRange(candidate);
                        _cardInfo.RebuildCutinList(candidate.Select(a => a.Index).ToList());
                    }
                    else
                    {
                        ClearList();
                        _cardList.Add(card);
                        _cardInfo.ShowCutIn(card.Index);
                    }
                }

                // The tapped card ends up selected in every branch; the caller redraws it.
                card.IsSelected = true;
            }

            public void RemoveCard(ChoiceSuccessCard card)
            {
                // Removing a card that is not in the list does nothing, not even changing its
                // IsSelected flag.
                if (!_cardList.Contains(card))
                {
                    return;
                }

                _cardList.Remove(card);
                card.IsSelected = false;

                _cardInfo.HideCutIn(card.Index);
            }

            /// <summary>
            /// Clears the selected look on every given slot without changing any list.
            /// </summary>
            public static void OffAllSelectedEffect(IEnumerable<ChoiceSuccessCard> hands)
            {
                foreach (ChoiceSuccessCard hand in hands)
                {
                    hand.IsSelected = false;
                    hand.UpdateCard();
                }
            }

            /// <summary>
            /// Hides each selected card after use but keeps the list, because the caller still
            /// needs the indices.
            /// </summary>
            public void OffAllSelectedCard()
            {
                foreach (ChoiceSuccessCard card in _cardList)
                {
                    card.HideCard();
                    _cardInfo.CutOutAll(true);
                }
            }

            /// <summary>
            /// Empties the list and removes all cut-ins without touching the cards' IsSelected
            /// flags; callers that need the cards redrawn also call OffAllSelectedEffect.
            /// </summary>
            public void Reset()
            {
                _cardList.Clear();
                _cardInfo.CutOutAll(true);
            }

            /// <summary>
            /// 選択し得るすべてのカードに対して、現在のカードリストに対して組み合わせ判定が出るかどうか確認し
            /// 同時黄色枠を光らせるか確かめます。
            /// ただし、選択済みのカードがない場合は、光らせません。
            /// </summary>
            public void UpdateSameFrame(IEnumerable<ChoiceSuccessCard> hands)
            {
                foreach (var hand in hands)
                {
                    // Each card is tested both at the end and at the front of the list, the same
                    // two orders SelectCard tries, so the frame lights exactly when a tap would
                    // join the current selection rather than restart it.
                    var appended = new List<ChoiceSuccessCard>(_cardList) {hand};
                    var prepended = new List<ChoiceSuccessCard> {hand};
                    prepended.AddRange(_cardList);

                    hand.SetSameFrame(!_cardList.Contains(hand) &&
                                      (PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                                           appended.Select(a => a.Index).ToList(), true) ||
                                       PersistentSingleton<SuccessCardManager>.I.HandCombinationConfirmation(
                                           prepended.Select(a => a.Index).ToList(), true)) && SelectedCardNumber > 0);
                }
            }

            /// <summary>
            /// Deselects and redraws every card in the list before emptying it, so only the new
            /// card remains selected after SelectCard restarts the selection.
            /// </summary>
            private void ClearList()
            {
                foreach (ChoiceSuccessCard card in _cardList)
                {
                    card.IsSelected = false;
                    card.UpdateCard();
                }

                _cardList.Clear();
                _cardInfo.CutOutAll(false);
            }
        }
    }
}
