/*
 * Runs the pre-match confirmation scene: it shows the weather, stadium backdrop and both teams,
 * and lets the player start the match, view the opponent's order or edit their own. SceneStart
 * builds the UI in order: it creates a normal and a tutorial VS button from prefabs, which may
 * start a guided tutorial, then wires the order and opponent buttons and fills both team panels.
 * Starting a match goes through MatchStart, which records the player's pre-match state into a
 * result argument and gets match data from a server task or from tutorial data. MatchStart_ then
 * builds the Game, fills in the post-match result, updates the stored user and inventory in
 * UserSet, and switches to the animation or result scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using UniRx;
using UnityEngine.UI;
using Minerel;
using Minerel.Network;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Tutorial;
using Minerel.Match;
using Minerel.Match.Data;
using Minerel.Match.VictoryCondition;
using Minerel.Dialog;
using Minerel.GUI;


namespace Minerel.Scene
{
	[SceneManifest("MatchConfirmation", LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
	[TipsTag("match")]
	public class MatchConfirmationScene : SceneBase<MatchConfirmationScene, MatchConfirmationScene.Argument>
	{
		/// <summary>
		/// Input from the calling scene; SceneStart reads it for the UI, and most fields are copied
		/// into the MatchResultScene argument when a match starts.
		/// </summary>
		public class Argument
		{
			public int stadiumId;
			public int weather;
			public int actPoint;
			public Common.Type victoryConditionType;
			public StateContentData victoryConditionState;
			public MatchCommon.MatchType matchType;
			public CinderellaMatch.Slot slot;
			public MatchConfirmationUser opponent;
			public bool isPromotionOccurring;
			public bool isPromotionMatch;
			public bool isYouthRankUpperLimit;
            /// <summary>
            /// Only meaningful for event matches: the back key and the event network tasks read it,
            /// and MatchStart refuses an event match without it.
            /// </summary>
            public uint ? eventId;
			public uint eventMatchId;
			public uint eventTotalEvaluationPoint;
			public ArgRanking argRanking;

			/// <summary>
			/// ランキングマッチの情報
			/// </summary>
			public class ArgRanking
			{
				public uint rankingId;
				public CinderellaMatch.Slot slot;
				public MatchCommon.RankingTicketType ticketType;
				public int rankingTopDisplayedRank;
				public List<int> bestScores;
				public MatchEnemyOrder detailEnemyOrder;
				public int rankingTotalPoint;
			}
		}

		private const float TutorialDelay = 2f;

		/// <summary>
		/// Maps the shared weather constants onto indexes into the weathers array, so the order of
		/// that serialized array must follow these values.
		/// </summary>
		enum CompressedWeather
		{
			Sunny = 0, // 晴天
			Rainny = 1, // 雨
			Windy = 2, // 風
		}

		[SerializeField] private MatchCommonBg matchCommonBg;
		[SerializeField] private Button orderButton;
		[SerializeField] private Button opponentTeamButton;

		[SerializeField] private MatchConfirmationTeam matchConfirmationMyTeam;
		[SerializeField] private MatchConfirmationTeam matchConfirmationOpponentTeam;

		[SerializeField] private GameObject matchImageMovement;
		[SerializeField] private Image matchImage;
		[SerializeField] private Sprite[] matchImageList;

		[SerializeField] private GameObject[] weathers;
		[SerializeField] private GameObject parentMatchVsButton;
		[SerializeField] private CommonHeader commonHeader;

		/// <summary>
		/// Set in SceneStart to the event id for event matches and null otherwise, so the back key
		/// returns to the matching top screen.
		/// </summary>
		private uint ? eventIdForBackKeyDelegate = null;

		private MatchVsButton matchVsButton;
		/// <summary>
		/// A second VS button made from the tutorial prefab; it stays hidden until a tutorial step
		/// swaps it in for matchVsButton.
		/// </summary>
		private MatchVsButton matchVsButtonTutorial;

		/// <summary>
		/// Public backing field of IsSkipMatchAnimation; writing it directly skips the setter's
		/// debug-build check.
		/// </summary>
		public static bool isSkipMatchAnimation = false;

		public static bool IsSkipMatchAnimation
		{
			get { return isSkipMatchAnimation; }
			set
			{
				// Outside debug builds the setter does nothing, so the flag keeps whatever the
				// field already holds.
				if (Debug.isDebugBuild && isSkipMatchAnimation != value)
				{
					isSkipMatchAnimation = value;
				}
			}
		}


		/// <summary>
		/// Subscription to the tutorial commentary dialog that is open; the prefab-load failure
		/// path disposes it before showing its error dialog.
		/// </summary>
		private IDisposable tutorialDialogDisposable = null;

		public override void SceneBackKeyDelegate()
		{
			// The back key is ignored while the loading overlay is shown, so no scene change
			// starts during loading.
			var handle = ModalScreenManager.I.GetLoadingHandler();
			if ((handle != null) && handle.Shown)
			{
				return;
			}
			MatchTopScene.ChangeScene(this.eventIdForBackKeyDelegate);
		}

		public override void SceneStart(Argument arg)
		{
			// A null argument or missing canvas makes the scene unusable, so the player goes
			// straight back to the match top.
			if (arg == null)
			{
				MatchTopScene.ChangeScene();
				return;
			}

			if (Canvas == null)
			{
				MatchTopScene.ChangeScene();
				return;
			}

		    this.eventIdForBackKeyDelegate =
                arg.matchType == MatchCommon.MatchType.EventMatch ? arg.eventId : null;

			WeatherSetActive(arg.weather);

			// Creating the VS buttons also runs the tutorial hook, so the tutorial can start
			// before the remaining buttons and team panels are set up below.
			VsButton(arg);
			orderButton.OnOneClick(() => {
				var scene_arg = new OrderCompositionScene.Argument();
				scene_arg.fromSceme = OrderCompositionScene.Argument.FromScene.MatchConfimation;
				OrderCompositionScene.ChangeScene(scene_arg);
			});
			OpponentTeam(arg);
			TeamDataSet(arg);

			matchCommonBg.SetBg(MatchCommonBg.Scene.Confirmation, arg.weather, arg.stadiumId);

			// Promotion matches get their own BGM; every other match uses the default track.
			if(arg.isPromotionMatch)
			{
				AudioManager.I.PlayBgm("bgm_019");
			}
			else
			{
				AudioManager.I.PlayBgm("bgm_005");
			}
		}

		/// <summary>
		/// Adjusts the screen for the tutorial. In MatchPartAStart it hides the header, buttons and
		/// image movement. Otherwise, for an event match, it switches to the second sprite, so
		/// matchImageList needs at least two entries. The commentary runs only while the tutorial
		/// is unfinished. VsButton calls this only when both buttons loaded, so the event sprite is
		/// set only in that case.
		/// </summary>
		void Tutorial(Argument arg, MatchVsButton matchVsButtonObject)
		{
			if (matchVsButtonObject == null)
			{
				Debug.LogError("matchVsButtonObject is null");
				return;
			}

			if (TutorialData.GetTurorialProgressEnum() == TutorialProgress.MatchPartAStart)
			{
				commonHeader.gameObject.SetActive(false);
				orderButton.gameObject.SetActive(false);
				opponentTeamButton.gameObject.SetActive(false);
				matchImageMovement.SetActive(false);
			}
			else if(arg.matchType == MatchCommon.MatchType.EventMatch)
			{
				matchImage.sprite = matchImageList[1];
			}

			if (TutorialData.GetTutorialFinished() == false)
			{
				ExecuteTutorial(matchVsButtonObject.gameObject, arg);
			}
		}

		/// <summary>
		/// Plays the commentary for the current tutorial step. In steps MatchPartAStart and
		/// MatchPartBStart_2 it then swaps in the tutorial VS button and points the guide finger at
		/// it, and a tap starts the match. In MatchPartBStart_1 it points at the order button and
		/// opens order composition. Any other progress value does nothing.
		/// </summary>
		void ExecuteTutorial(GameObject button, Argument arg)
		{
			if (TutorialData.GetTurorialProgressEnum() == TutorialProgress.MatchPartAStart)
			{
				var commentaryDataList = new List<CommentaryData>();

				commentaryDataList.Add(new CommentaryData("match_1a_1", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData("match_1a_2", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData("match_1a_3", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData(1, CommentaryPattern.Image, true, true));
				commentaryDataList.Add(new CommentaryData("match_1a_4", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData("match_1a_5", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData("match_1a_6", CommentaryPattern.String, true, false));
				commentaryDataList.Add(new CommentaryData("match_1a_7", CommentaryPattern.String, true, false));
				this.tutorialDialogDisposable = TutorialCommentaryDialog.OpenAsObservableWithDelay(commentaryDataList, TutorialDelay, false)
													.Subscribe(aStartFinger =>
													{
														// The button parameter is the tutorial button's
														// object, so it must be made visible here before the
														// guide finger targets it.
														matchVsButton.gameObject.SetActive(false);
														matchVsButtonTutorial.gameObject.SetActive(true);

														var guideFingerData = new GuideFingerData();
														guideFingerData.target = button;
														guideFingerData.direction = GuideFingerData.Direction.Down;
														guideFingerData.fingerPosition = new Vector2(0f, -90f);
														TutorialGuideFingerDialog.OpenAsObservable(guideFingerData).Subscribe(aStart =>
															{
																MatchStart(arg);
															}
														);
													}
				                             );
			}
			else if(TutorialData.GetTurorialProgressEnum() == TutorialProgress.MatchPartBStart_1)
			{
				var commentaryDataList = new List<CommentaryData>();

				commentaryDataList.Add(new CommentaryData("match_6b_1", CommentaryPattern.String));
				commentaryDataList.Add(new CommentaryData("match_6b_2", CommentaryPattern.String));
				commentaryDataList.Add(new CommentaryData("match_6b_3", CommentaryPattern.String));
				commentaryDataList.Add(new CommentaryData("match_6b_4", CommentaryPattern.String));
				commentaryDataList.Add(new CommentaryData("match_6b_5", CommentaryPattern.String));
				commentaryDataList.Add(new CommentaryData("match_6b_6", CommentaryPattern.String));
				this.tutorialDialogDisposable = TutorialCommentaryDialog.OpenAsObservableWithDelay(commentaryDataList, TutorialDelay, false)
													.Subscribe(bStart1 =>
												{
													var guideFingerData = new GuideFingerData();
													guideFingerData.target = orderButton.gameObject;
													guideFingerData.direction = GuideFingerData.Direction.Down;
													TutorialGuideFingerDialog.OpenAsObservable(guideFingerData).Subscribe(_ =>
													{
														// Opens order composition without an argument,
														// unlike the order button's own handler, which sets
														// fromSceme.
														OrderCompositionScene.ChangeScene();
													}
													);
												}
						                   );
			}
			else if(TutorialData.GetTurorialProgressEnum() == TutorialProgress.MatchPartBStart_2)
			{
				var commentaryDataList = new List<CommentaryData>();

				commentaryDataList.Add(new CommentaryData("match_8b_1", CommentaryPattern.String));
				this.tutorialDialogDisposable = TutorialCommentaryDialog.OpenAsObservableWithDelay(commentaryDataList, TutorialDelay, false)
													.Subscribe(aStartFinger =>
													{
														matchVsButton.gameObject.SetActive(false);
														matchVsButtonTutorial.gameObject.SetActive(true);

														var guideFingerData = new GuideFingerData();
														guideFingerData.target = button;
														guideFingerData.direction = GuideFingerData.Direction.Down;
														guideFingerData.fingerPosition = new Vector2(0f, -90f);
														TutorialGuideFingerDialog.OpenAsObservable(guideFingerData).Subscribe(aStart =>
															{
																MatchStart(arg);
															}
														);
													}
						                   );
			}
		}

		/// <summary>
		/// Tests the weather against each shared constant in turn, so a value matching none stays
		/// Sunny (index 0), and if two constants were equal the later test would win. For example,
		/// a value equal to the rainy constant gives index 1 and activates weathers[1]. A missing
		/// array or entry is logged and nothing is shown.
		/// </summary>
		private void WeatherSetActive(int weather)
		{
			var compressedWeather = CompressedWeather.Sunny;
			if (weather == SharedConstants.I.match.weathers.sunny)
			{
				compressedWeather = CompressedWeather.Sunny;
			}
			if (weather == SharedConstants.I.match.weathers.rainy)
			{
				compressedWeather = CompressedWeather.Rainny;
			}
			if (weather == SharedConstants.I.match.weathers.stormy)
			{
				compressedWeather = CompressedWeather.Windy;
			}

			int weatherIndex = (int)compressedWeather;

			if (this.weathers == null || weatherIndex >= this.weathers.Length || this.weathers[weatherIndex] == null)
			{
				Debug.LogError("weathers [index]: " + weatherIndex);
				Debug.LogError("wrong weather: " + weather);
				Debug.LogError("wrong compressedWeather: " + compressedWeather);
			    return;
			}

            this.weathers[weatherIndex].SetActive(true);
		}

		private void VsButton(Argument arg)
		{
			string vsButtonPath	= "AnimationPrefabs/Match/Pre_MatchVsButton";
			string vsButtonTutorialPath	= "AnimationPrefabs/Match/Pre_MatchVsButtonTutorial";
			this.matchVsButton = VsButton(vsButtonPath, arg);
			this.matchVsButtonTutorial = VsButton(vsButtonTutorialPath, arg);
			// The tutorial hook runs only when both prefabs were created, since the tutorial swaps
			// one for the other.
			if ((this.matchVsButton != null) && (this.matchVsButtonTutorial != null))
			{
				this.matchVsButtonTutorial.gameObject.SetActive(false);
				this.Tutorial(arg, this.matchVsButtonTutorial);
			}
		}

		/// <summary>
		/// Creates one VS button under parentMatchVsButton and returns it, or null on failure. If
		/// the prefab cannot load, it disposes any tutorial dialog subscription and shows an OK
		/// dialog that returns to the title scene. A missing parent or failed instantiation only
		/// logs. On success the first Button child starts the match, so both the normal and the
		/// tutorial instance lead to MatchStart.
		/// </summary>
		private MatchVsButton VsButton(string path, Argument arg)
		{
			MatchVsButton returnMatchVsButton = null;
		    GameObject loadObj = ResourceManager.I.LoadObject<GameObject>(path);
			if (loadObj == null)
            {
				Debug.LogError("loadObj is null");
				if (tutorialDialogDisposable != null)
				{
					tutorialDialogDisposable.Dispose();
					tutorialDialogDisposable = null;
				}
				var title = Localize.I.Get("TransitionTitlev102Title");
				var desc = Localize.I.Get("TransitionTitlev102Body");
				DialogUtil.showOkDialog(title, desc, () =>
				{
					TitleScene.ChangeScene();
				}, Localize.I.Get("Ok"));
			}
			else
			{
				if(parentMatchVsButton == null)
				{
					Debug.LogError("parentMatchVsButton is null");
					return null;
				}

				var matchVsButtonObject = GameObjectUtil.InstantiateWith<MatchVsButton>(loadObj, parentMatchVsButton.transform);

				if (matchVsButtonObject == null) {
					Debug.LogError("matchVsButtonObject is null");
					return null;
				} else {
					if (matchVsButtonObject.ActionPoint != null)
					{
						// The act-point cost from the argument is shown through the
						// MainStoryConsumeAct localized format.
						matchVsButtonObject.ActionPoint.text = Localize.I.Format("MainStoryConsumeAct", arg.actPoint);
					}
					if(matchVsButtonObject.ObjectHasShaderReplaceMaterial != null)
					{
						GameObjectUtil.ReplaceShader(matchVsButtonObject.ObjectHasShaderReplaceMaterial);
					}
					var button = matchVsButtonObject.transform.GetComponentInChildren<Button>();
					if (button != null)
					{
						button.OnOneClick(() =>
						{
							MatchStart(arg);
						});
					}
				}
				returnMatchVsButton = matchVsButtonObject;
			}
			return returnMatchVsButton;
		}

		/// <summary>
		/// Wires the opponent button to fetch the opponent's order from the server: a Cinderella
		/// match sends the slot, and any other type sends the event id and event match id. A
		/// non-null order on success opens order composition. Errors are only logged, so the player
		/// stays on this screen.
		/// </summary>
		private void OpponentTeam(Argument arg)
        {
			opponentTeamButton.OnOneClick(() =>
			{
				if (arg.matchType == MatchCommon.MatchType.CinderellaMatch)
				{
					// シンデレラ対戦相手の陣形データを取得する
					var cinderellaMatchEnemyOrderTask = new CinderellaMatchEnemyOrderTask((int)arg.slot);
					var taskListInfo = new NetworkManager.TaskListInfo(cinderellaMatchEnemyOrderTask);
					if (taskListInfo != null) {
						taskListInfo.OnSuccess += () => {
							MatchEnemyOrder enemyOrder;
							enemyOrder = cinderellaMatchEnemyOrderTask.CinderellaMatchEnemyOrder;
							if (enemyOrder != null) {
								ChangeSceneOrderComposition(enemyOrder);
							}
						};
						taskListInfo.OnError += (res) => {
							Debug.LogError("error code:" + res.error.code);
							/* 通信エラーのためとくに何もしない */
						};
						NetworkManager.I.Connect(taskListInfo);
					}
				}
				else
				{
					// イベント対戦相手の陣形データを取得する
					EventMatchEnemyOrderTask eventMatchEnemyOrderTask = null;
					// Every match type other than CinderellaMatch reaches this branch, so eventId
					// must have a value here; Nullable.Value throws InvalidOperationException when
					// it does not.
					eventMatchEnemyOrderTask = new EventMatchEnemyOrderTask((int)(arg.eventId.Value), (int)arg.eventMatchId);
					var taskListInfo = new NetworkManager.TaskListInfo(eventMatchEnemyOrderTask);
					if (taskListInfo != null)
					{
						taskListInfo.OnSuccess += () =>
						{
							MatchEnemyOrder enemyOrder;
							enemyOrder = eventMatchEnemyOrderTask.EventMatchEnemyOrder;
							if (enemyOrder != null)
							{
								// Only the event order gets the match type stamped here;
								// ChangeSceneOrderComposition then copies it onto the inner order
								// it passes on.
								enemyOrder.MatchType = arg.matchType;
								ChangeSceneOrderComposition(enemyOrder);
							}
						};
						taskListInfo.OnError += (res) =>
						{
							Debug.LogError("error code:" + res.error.code);
							/* 通信エラーのためとくに何もしない */
						};
						NetworkManager.I.Connect(taskListInfo);
					}
				}
            });
		}

        /// <summary>
        /// Passes the inner order to order composition and carries the wrapper's MatchType onto it,
        /// marking the request as coming from match confirmation.
        /// </summary>
        private void ChangeSceneOrderComposition(MatchEnemyOrder enemyOrder)
        {
			var scene_arg = new OrderCompositionScene.Argument();
			scene_arg.enemyOrder = enemyOrder.order;
			scene_arg.enemyOrder.MatchType = enemyOrder.MatchType;
			scene_arg.fromSceme = OrderCompositionScene.Argument.FromScene.MatchConfimation;
			OrderCompositionScene.ChangeScene(scene_arg);
        }

		/// <summary>
		/// The opponent panel must be filled first, because the player's team is built using the
		/// opponent's batFirst to set its own batting side.
		/// </summary>
		private void TeamDataSet(Argument arg)
		{
			matchConfirmationOpponentTeam.team = arg.opponent;
			matchConfirmationOpponentTeam.initMember();

			matchConfirmationMyTeam.team = new MatchConfirmationUser();
			matchConfirmationMyTeam.team.SetMyCinderellaMatchData(matchConfirmationOpponentTeam.team.batFirst);
			matchConfirmationMyTeam.initMember();
		}

		/// <summary>
		/// Starts a match. It plays the voice of whichever card in the order has the captain's id.
		/// Before any network call it copies the pre-match user state into the result, so the "pre"
		/// values cannot reflect this match. A finished tutorial fetches results from the server.
		/// Otherwise the dedicated tutorial data for step A or B_2 is used, and any other step
		/// passes null, which MatchStart_ logs and drops.
		/// </summary>
		private void MatchStart(Argument arg)
		{
			foreach (Minerel.Model.TeamCharacter card in Minerel.Manager.Player.Team.Get.order.characters)
			{
				if (card != null && card.id == Minerel.Manager.Player.Team.Get.order.captainId)
				{
					// The format yields "voice_013": "voice_" followed by 13 padded to three
					// digits.
					Minerel.Manager.AudioManager.I.PlayVoiceCard(card.Character.CharacterMaster.soundId, string.Format("{0}{1:d3}", "voice_", 13), false);
				}
			}

			MatchResultScene.Argument result = new MatchResultScene.Argument();
			ResultSetPrevious (arg, matchConfirmationMyTeam.team.batFirst, result); // 初期設定

			if (TutorialData.GetTutorialFinished()) {
				NetworkManager.TaskListInfo taskListInfo = null;
				CinderellaMatchPlayballTask cinderellaMatchPlayballTask = null;
				EventMatchPlayballTask eventMatchPlayballTask = null;
				if (arg.matchType == MatchCommon.MatchType.CinderellaMatch) {
					cinderellaMatchPlayballTask = new CinderellaMatchPlayballTask((int)arg.slot);
					taskListInfo = new NetworkManager.TaskListInfo(cinderellaMatchPlayballTask);
				} else if (arg.matchType == MatchCommon.MatchType.EventMatch) {
					if (arg.eventId == null) {
						Debug.LogError("need eventId in event match");
						return;
					}
					eventMatchPlayballTask = new EventMatchPlayballTask((int)(arg.eventId.Value), (int)arg.eventMatchId);
					taskListInfo = new NetworkManager.TaskListInfo(eventMatchPlayballTask);
				} else {
					Debug.LogError("illegal matchType");
					return;
				}
				taskListInfo.OnSuccess += () => {
					// Only the task built for the current match type is non-null, so the result is
					// read from that one; the earlier checks leave no other type reaching here.
					var data = arg.matchType == MatchCommon.MatchType.CinderellaMatch ? cinderellaMatchPlayballTask.CinderellaMatchResults : arg.matchType == MatchCommon.MatchType.EventMatch ? eventMatchPlayballTask.EventMatchResults : null;
					MatchStart_(arg, result, data);
				};
				NetworkManager.I.Connect(taskListInfo);
			}
			else {
				Minerel.Model.Match data = null;
				if (TutorialData.IsTutorialProgress(TutorialProgress.MatchPartAStart)) {
					data = TutorialDedicatedData.Get<Minerel.Model.Match>(TutorialDedicatedData.Type.MatchPlayballA);
				} else if (TutorialData.IsTutorialProgress(TutorialProgress.MatchPartBStart_2)) {
					data = TutorialDedicatedData.Get<Minerel.Model.Match>(TutorialDedicatedData.Type.MatchPlayballB);
				}
				MatchStart_(arg, result, data);
			}
		}

		/// <summary>
		/// Checks the data chain down to the match result and stops with a log if any link is null.
		/// It then records the user's current yell for the top view. It builds the Game from both
		/// team panels and the match result, and makes the character record from the player's
		/// current order. ResultSetAfter must run before UserSet, because UserSet compares the
		/// server user against the rank captured before the match.
		/// </summary>
		private void MatchStart_(Argument arg, MatchResultScene.Argument result, Minerel.Model.Match data)
		{
			if (data == null)
			{
				Debug.LogError("data is null");
				return;
			}

			if(data.match == null)
			{
				Debug.LogError("data.match is null");
				return;
			}

			if (data.match.result == null)
			{
				Debug.LogError("data.match.result is null");
				return;
			}
			MatchTopView.SetPreviousYell(Player.User.Get.user.yell);

			Game game = new Game ();
			game.SetPlayerTeam (matchConfirmationMyTeam.team);
			game.SetRivalTeam (matchConfirmationOpponentTeam.team);
			game.SetMatchResult (data.match);
			result.characterRecord = new RecordCalculator (game, Player.Team.Get.order);
			game.stadiumId = arg.stadiumId;
			game.weather = arg.weather;
			game.skipMatchAnimation = Minerel.Match.MatchCommon.IsMatchSkipAnimation(MatchCommon.MatchSkipAnimationType.CinderellaMatch);

			ResultSetAfter(data, matchConfirmationOpponentTeam, arg, result);

			// The youth rank-up flag is raised only when the rank grew, for example from 3 before
			// the match to 4 after.
			if(result.afterUser.youthRank > result.preYouthRank)
			{
				MatchTopYouthRankup.SetYouthRankuped(1);
			}
			UserSet(data, result);

			// With the debug skip flag set, the animation scene is bypassed and the result scene
			// opens directly.
			if (IsSkipMatchAnimation)
			{
				MatchResultScene.ChangeScene(result);
			}
			else
			{
				MatchAnimationScene.ChangeScene(game, result);
			}
		}
		
		/// <summary>
		/// Captures the state before the match. actAfterPaid subtracts the cost up front: with act
		/// 50 and actPoint 10 it stores 40. bat1st is Left when the player's team bats first.
		/// </summary>
		private static void ResultSetPrevious(Argument arg, bool leftBat1st, MatchResultScene.Argument result)
		{
			result.preYouthRank = Player.User.Get.user.youthRank;
			result.preActMax = Player.User.Get.user.actMax;
			result.actAfterPaid = Player.User.Get.user.act - arg.actPoint;
			result.bat1st = leftBat1st ? MatchResultScene.Bat1st.Left : MatchResultScene.Bat1st.Right;
			result.matchType = arg.matchType;
			result.eventId = arg.eventId;
			result.preEventTotalEvaluationPoint = arg.eventTotalEvaluationPoint;
			result.victoryConditionType = arg.victoryConditionType;
			result.victoryConditionState = arg.victoryConditionState;
		}

		/// <summary>
		/// Copies the server outcome and argument flags into the result. The rival's full name
		/// joins the school name with the suffix found by index in the shared suffix table. The
		/// winning streak rises by one only when the inning scores show a win and the win condition
		/// was cleared. Any other outcome resets it: a count of 2 becomes 3 after such a win, or 0
		/// otherwise.
		/// </summary>
		private static void ResultSetAfter(Minerel.Model.Match data, MatchConfirmationTeam opponentTeam, Argument arg, MatchResultScene.Argument result)
		{
			result.afterUser = data.user;
			result.inningScores = data.match.inningScores;
			result.result = data.match.result;
			result.rivalSchoolNameFull = opponentTeam.team.SchoolName + SharedConstants.I.schoolSuffixes[opponentTeam.team.SchoolSuffix];
			result.stadiumId = arg.stadiumId;
			result.weather = arg.weather;
			result.isPromotionOccurring = arg.isPromotionOccurring;
			result.isPromotionMatch = arg.isPromotionMatch;
			result.isYouthRankUpperLimit = arg.isYouthRankUpperLimit;
			result.isVictoryPerMatch = data.match.isClearWinCondition;
			if (result.victoryConditionState != null)
			{
				if (MatchCommon.IsVictory(result.inningScores, result.bat1st) && result.isVictoryPerMatch)
				{
					result.victoryConditionState.winningStreakCurrentCount += 1;
				}
				else
				{
					result.victoryConditionState.winningStreakCurrentCount = 0;
				}
			}
		}

		/// <summary>
		/// The stored player user is replaced with the server's user only when the youth rank did
		/// not rise; after a rank-up the stored user is left as is here. Each non-null drop reward
		/// is then added locally. A giftableType containing "Character" adds one created character
		/// per unit of quantity. Any other reward becomes an item of the first ItemType whose name
		/// it contains, and a reward matching no name adds nothing.
		/// </summary>
		private static void UserSet(Minerel.Model.Match data, MatchResultScene.Argument result)
		{
			// 勝負後のユーザ情報を取得
			if (result.preYouthRank < data.user.youthRank)
			{
			}
			else
			{
				PlayerUser user = new PlayerUser ();
				user.user = data.user;
				Player.User.Set(user);
			}
			// ゲットアイテムのリストを最最最終的に作成する　その１
			List<string> stringList = new List<string>();
			// Casting each index to ItemType assumes the enum values run from 0 to count minus 1;
			// otherwise ToString would give a number instead of a name.
			for (int i = 0; i < Enum.GetNames(typeof(ItemType)).Length; i++)
			{
				stringList.Add(((ItemType)i).ToString());
			}

			foreach (MatchReward dropMatchReward in data.match.result.dropRewards)
			{
				// if nullpo  continueすり抜ける
				if (dropMatchReward == null)
				{
					continue;
				}
				if (dropMatchReward.giftableType.IndexOf ("Character") >= 0)
				{


					for (int i = 0; i < dropMatchReward.quantity; i++)
					{
						Model.Character thisCharacter = null;
						thisCharacter = Manager.Master.Character.CreateCharacterByCharacterId(dropMatchReward.giftableId, 1);
						if (thisCharacter != null)
						{
							Manager.Player.Character.Get.characters.Add(thisCharacter);
						}
						
					}
				}
				else
				{
					ItemType itemType = ItemType.SuccessItem;
					int count = 0;
					int returnNumber = -1;

					// Names are tested as substrings in enum order and the first hit wins, so
					// count, kept in step with the list, becomes the item type.
					foreach (string str in stringList)
					{
						if (str == null)
						{
							continue;
						}

						returnNumber = dropMatchReward.giftableType.IndexOf(str);
						if (returnNumber >= 0)
						{
							itemType = (ItemType)count;
							Item item = new Item();
							item.itemType		= itemType;
							item.itemId			= dropMatchReward.giftableId;
							// The whole quantity goes into one item, unlike characters, which are
							// created one per unit.
							item.amount			= dropMatchReward.quantity;
							Player.Item.Get.AddItem(item);
							break;
						}

						count++;
					}
				}
			}
		}
	}
}
