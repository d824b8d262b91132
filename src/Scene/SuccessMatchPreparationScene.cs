/*
 * Runs the pre-match confirmation screen for a story session, then requests the match result and
 * moves on to the next scene. SceneStart picks the match whose section is current and fills both
 * team panels, the background, the title and the weather board. It then starts a coroutine that
 * waits for the bonus panel, shows tutorial tips when needed, and spawns a play-ball button whose
 * click calls SuccessMatchStart. SuccessMatchStart sends the playball request, builds a Game from
 * the response, and decides the win locally with IsVictory. It then records the result and hands
 * off to the match animation, which carries an intent for the follow-up scene. _session and _match
 * are assigned in SceneStart, and every later step reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Charageki.Data;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.Data;
using Minerel.Model;
using Minerel.Network;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.SuccessCardGame.UI;
using UniRx;

namespace Minerel.Scene
{
    [SceneManifest("SuccessMatchPreparation", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class SuccessMatchPreparationScene : SceneBase<SuccessMatchPreparationScene, StorySession>
    {
        /// <summary>
        /// Passed to NetworkManager.ShowApiErrorDialog with every playball error response that is
        /// not code 140003.
        /// </summary>
        private static readonly List<int> HandlingErrorCodes = new List<int> { 141001 };

        /// <summary>
        /// Both are assigned at the top of SceneStart; the team builder, bonus coroutine and
        /// playball request all read them afterwards.
        /// </summary>
        private StorySession _session;
        private SuccessMatch _match;

        [SerializeField]
        private MatchCommonBg _commonBg;
        [SerializeField]
        private MatchConfirmationTeam _playerTeam;
        [SerializeField]
        private MatchConfirmationTeam _opponentTeam;
        [SerializeField]
        private GameObject _matchObject;
        [SerializeField]
        private Text _matchTitle;
        [SerializeField]
        private SuccessMatchWeatherForecaster _weatherForecaster;
        [SerializeField]
        private SuccessMatchBonusAnimationController _bonusAnimationController;

        /// <summary>
        /// Left empty, so the back key does nothing on this scene.
        /// </summary>
        public override void SceneBackKeyDelegate()
        {
        }

        public override void SceneStart(StorySession session)
        {
            _session = session;
            // Find returns the first match whose section the card manager reports as current;
            // everything below, including CreatPlayerTeamWithBonus, reads _match, so this
            // assignment must come first.
            _match = _session.Matches.Find(a => PersistentSingleton<SuccessCardManager>.I.CheckCurrentSectionById(a.sectionId));

            // Player conditions come from the match's bonus conditions, so the player panel is
            // built here rather than being taken from the match as the opponent panel is.
            _playerTeam.team = CreatPlayerTeamWithBonus();
            _playerTeam.initMember();
            _opponentTeam.team = _match.GetConfirmationUser();
            _opponentTeam.initMember();
            _commonBg.SetBg(MatchCommonBg.Scene.Confirmation, _match.weather, _match.stadiumId);

            _matchTitle.text = Master.SuccessMatch.GetBySectionId(_match.sectionId).title;

            _weatherForecaster.SetWeather(_match.weather);

            _matchObject.SetActive(true);
            // SceneStart ends here; the scene waits on this coroutine, which is the only place the
            // play-ball button gets created.
            StartCoroutine(PlayMatchBonusAnimation());
        }

        private void SuccessMatchStart()
        {
            // Card-game command and dealer histories go into the request body only when the
            // session holds card-game data; otherwise only the match id is sent.
            var task = new SuccessMatchPlayballTask(_match.successMatchId);
            if (_session.CardGameData != null)
            {
                task.AddRequestBody("commandHistory", _session.CardGameData.CommandHistory);
                task.AddRequestBody("dealerHistory", _session.CardGameData.DealerHistory);
            }
            var taskList = new NetworkManager.TaskListInfo(task);
            taskList.OnSuccess += () =>
            {
                // The Game combines the two teams already shown on this screen with the server's
                // match content, stadium and weather.
                MatchContent match = task.SuccessMatchResults.match;
                Game game = new Game();

                game.SetPlayerTeam(_playerTeam.team);
                game.SetRivalTeam(_opponentTeam.team);
                game.SetMatchResult(match);

                game.stadiumId = _match.stadiumId;
                game.weather = _match.weather;

                game.skipMatchAnimation = MatchCommon.IsMatchSkipAnimation(MatchCommon.MatchSkipAnimationType.CinderellaStory);

                // The win is computed from the returned inning scores and this match's batting
                // order, not read from a result flag.
                var isWin = IsVictory(match, _match.batFirst);
                var evetntParameter = PersistentSingleton<Minerel.Manager.SuccessCardManager>.I.GetMatchEvent(isWin);
                // No story event for this result: record it, flush the session, and play the match
                // animation straight into the section clear scene.
                if (evetntParameter == null)
                {
                    PersistentSingleton<SuccessCardManager>.I.Match(isWin);
                    _session.Flush();
                    MatchAnimationScene.ChangeScene(game, SceneBase<SuccessSectionClearScene, StorySession>.CreateIntent(_session, SceneOption.None));
                    return;
                }

                CharagekiParameter epilog = PersistentSingleton<Minerel.Manager.SuccessCardManager>.I.GetEpilog();

                // A win, or a loss on a match without ForceGameOver, chains event, then epilog
                // when one exists, then section clear. A loss with ForceGameOver goes from the
                // event straight to section clear and skips the epilog.
                if (isWin || !_match.ForceGameOver)
                {
                    if (epilog != null)
                    {
                        epilog.NextSceneIntent = SceneBase<SuccessSectionClearScene, StorySession>.CreateIntent(_session, SceneOption.None);
                        evetntParameter.NextSceneIntent = new Intent<CharagekiParameter>(typeof(CharagekiMainScene), epilog, SceneOption.None);
                    }
                    else
                    {
                        evetntParameter.NextSceneIntent = SceneBase<SuccessSectionClearScene, StorySession>.CreateIntent(_session, SceneOption.None);
                    }
                }
                else
                {
                    evetntParameter.NextSceneIntent = SceneBase<SuccessSectionClearScene, StorySession>.CreateIntent(_session, SceneOption.None);
                }

                // The result is recorded and the session flushed before the scene change on both
                // paths, so the next scene sees the updated state.
                PersistentSingleton<SuccessCardManager>.I.Match(isWin);
                _session.Flush();
                // The match animation runs first, then the event's charageki scene, which follows
                // the NextSceneIntent chain set above.
                MatchAnimationScene.ChangeScene(game, new Intent<CharagekiParameter>(typeof(CharagekiMainScene), evetntParameter, SceneOption.None));
            };

            taskList.OnError += (NetworkManager.ErrorResponse res) =>
            {
                // Code 140003 offers OK only and leads to the title screen; the general API error
                // dialog is not shown after it.
                if (res.error.code == 140003)
                {
                    var arg = new OkCancelDialog.Argument
                    {
                        title = Localize.I.Get("Error"),
                        description = res.errorMessage,
                        okButton = new OkCancelDialog.ButtonParameter
                        {
                            text = Localize.I.Get("submitInJapanese"),
                            color = OkCancelDialog.ButtonColor.Yellow
                        },
                        cancelButton = null,
                    };
                    // Only the OK button exists; after it is pressed the title scene is requested
                    // and the running game is aborted for this session.
                    OkCancelDialog.OpenAsObservable(arg, false).Subscribe(_ =>
                    {
                        TitleScene.ChangeScene(SceneOption.None);
                        SuccessManager.AbortGame(_session);
                    });
                    return;
                }
                Debug.LogError("error code:" + res.error.code);
                NetworkManager.ShowApiErrorDialog(res, HandlingErrorCodes);
            };
            NetworkManager.I.Connect(taskList);
        }

        /// <summary>
        /// Sums each half's inning scores. With leftBatFirst true the top total must be strictly
        /// greater; with false the bottom total must be. A tie is never a win. Example: top 1,0,2
        /// (3) and bottom 0,1,0 (1) gives true for leftBatFirst true and false for leftBatFirst
        /// false.
        /// </summary>
        private static bool IsVictory(MatchContent match, bool leftBatFirst)
        {
            int topScore = match.inningScores.top.Sum();
            int bottomScore = match.inningScores.bottom.Sum();

            var batFirst = leftBatFirst ? MatchResultScene.Bat1st.Left : MatchResultScene.Bat1st.Right;

            return (batFirst == MatchResultScene.Bat1st.Left && bottomScore < topScore)
                || (batFirst == MatchResultScene.Bat1st.Right && topScore < bottomScore);
        }

        private IEnumerator PlayMatchBonusAnimation()
        {
            // The bonus panel shows the same bonds-evidence conditions that
            // CreatPlayerTeamWithBonus applies to the player's characters.
            _bonusAnimationController.SetBonus(PersistentSingleton<SuccessCardManager>.I.GameScore.BondsEvidence, _match);
            _bonusAnimationController.gameObject.SetActive(true);

            // IsReadyToNext needs both the panel animation finished and its next button tapped.
            yield return new WaitUntil(() => _bonusAnimationController.IsReadyToNext());

            // In the tutorial the bonus panel stays visible until the tips dialog completes;
            // otherwise it is hidden at once.
            if (_session.Tutorial)
            {
                List<CommentaryData> tips = new List<CommentaryData>();
                tips.Add(new CommentaryData("successMatchCondition1", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, true));
                tips.Add(new CommentaryData("successMatchCondition2", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, true));

                yield return TutorialCommentaryDialog.OpenAsObservable(tips, false).DoOnCompleted(() =>
                {
                    _bonusAnimationController.gameObject.SetActive(false);
                }).StartAsCoroutine();
            }
            else
            {
                _bonusAnimationController.gameObject.SetActive(false);
            }

            var loadObj = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_SuccessMatchPlayBallButton");
            // The button prefab goes under the scene canvas; if it lacks a
            // SuccessMatchPlayBallButton, nothing is wired and the match cannot be started from
            // here.
            var playBallButtonObject = Instantiate(loadObj, Canvas.transform, false).GetComponent<SuccessMatchPlayBallButton>();

            if (playBallButtonObject == null)
            {
                yield break;
            }

            var playballButton = playBallButtonObject.PlayBallButton;

            if (playballButton != null)
            {
                // The click is the only route to SuccessMatchStart.
                playballButton.OnOneClick(SuccessMatchStart);
            }
        }

        /// <summary>
        /// Builds the player's side from the current team order. Each character's condition comes
        /// from the match's bonus array, indexed by the character's element.
        /// </summary>
        private MatchConfirmationUser CreatPlayerTeamWithBonus()
        {
            if(_match == null)
            {
                return null;
            }

            var team = new MatchConfirmationUser
            {
                characters = new List<MatchConfirmationUser.MatchTeamCharacter>()
            };

            // Computed once from the current bonds evidence and shared by every character in the
            // loop below.
            var bonusArry = _match.GetConditionWithBonus(PersistentSingleton<SuccessCardManager>.I.GameScore.BondsEvidence);

            foreach (var teamCharacter in Manager.Player.Team.Get.order.characters)
            {
                var matchTeamCharacter = new MatchConfirmationUser.MatchTeamCharacter
                {
                    battingOrder = teamCharacter.battingOrder,
                    position = teamCharacter.position,
                    pitcherTurn = teamCharacter.pitcherTurn,
                    id = teamCharacter.id
                };

                // Characters without a Character object keep only order, position, pitcher turn
                // and id; level, character id and condition stay at their defaults.
                if (teamCharacter.Character != null)
                {
                    matchTeamCharacter.level = teamCharacter.Character.level;
                    matchTeamCharacter.characterId = teamCharacter.Character.characterId;
                    var element = teamCharacter.Character.CharacterMaster.element;
                    // A negative element gives the fixed condition 3; otherwise the element
                    // indexes the bonus array, so element 2 reads bonusArry[2].
                    matchTeamCharacter.condition = element < 0 ? 3 : bonusArry[element];
                }

                team.characters.Add(matchTeamCharacter);
            }

            team.SchoolName = Manager.Player.User.Get.user.schoolName;
            team.SchoolSuffix = Manager.Player.User.Get.user.schoolSuffix;
            team.batFirst = _match.batFirst;
            team.teamGradeScore = Manager.Player.Team.Get.order.CreateMyOrder().CalculateTeamGradePoint();
            team.captainId = Manager.Player.Team.Get.order.captainId;
            team.youthRank = Manager.Player.User.Get.user.youthRank;

            foreach (var tc in Manager.Player.Team.Get.order.characters)
            {
                if(tc.id == Minerel.Manager.Player.Team.Get.order.captainId)
                {
                    team.captainId = Manager.Player.Team.Get.order.captainId;
                }
            }

            return team;
        }
    }
}
