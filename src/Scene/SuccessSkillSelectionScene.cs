/*
 * Lets the player choose skills for each starting team member during a story session and then
 * reports the choices to the server. SceneStart builds one SkillSelector from the starting members
 * and a score resource, and hands it to both views; ChangeView shows exactly one of them at a
 * time. Confirm chains confirmation dialogs, and Finish runs only if every dialog in the chain
 * answers yes. Finish aborts an unfinished card game, posts the selections and any card-game
 * histories, and moves on to the result scene or, for handled error codes, abandons the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Scene.SuccessSkillSelection;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.Success.SkillSelection;
using Minerel.Success.Utility;
using UniRx;
using UnityEngine;

namespace Minerel.Scene
{
	[TipsTag("success")]
	[SceneManifest("SuccessSkillSelection", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
	public class SuccessSkillSelectionScene : SceneBase<SuccessSkillSelectionScene, StorySession>
	{
		public class SkillListForFinishRequest
		{
			public ulong userCharacterId;

			public int[]  skillIds;

			/// <summary>
			/// Only exchanges with Selection set are sent, in Exchanges order; for example,
			/// selections true, false, true give two skill ids.
			/// </summary>
			public SkillListForFinishRequest(Learner learner)
			{
				userCharacterId = learner.Character.id;

				skillIds = learner.Exchanges
					.Where(e => e.Selection)
					.Select(e => e.Skill.id)
					.ToArray();
			}
		}

		enum ViewMode
		{
			LearnerSelection,
			SkillSelection,
		}

		[SerializeField] LearnerSelectionView       learnerSelectionView	  = null;
		[SerializeField] SkillSelectionView         skillSelectionView   	  = null;
		[SerializeField] CommonHeader               commonHeader             = null;
		[SerializeField] SuccessSkillSelectionTutorialHelper tutorialHelper  = null;

		/// <summary>
		/// Starts as LearnerSelection, the enum's first member, so SceneStart's
		/// ChangeView(viewMode) opens the learner view.
		/// </summary>
		ViewMode viewMode;

		StorySession session;

		SkillSelector context;

		/// <summary>
		/// Decides where the score comes from, how the back key behaves, which header parts are
		/// visible and whether Confirm asks to abort the card game first.
		/// </summary>
		bool cardGameFinished = false;

		/// <summary>
		/// Error codes listed here get a dedicated dialog and abandon the session; every other
		/// error goes to the generic API error dialog.
		/// </summary>
		static readonly List<int> HandlingErrorCodes = new List<int> {
			141003,
		};

		void Start()
		{
			// Both views stay hidden until SceneStart calls ChangeView.
			learnerSelectionView.gameObject.SetActive(false);
			skillSelectionView.gameObject.SetActive(false);

			learnerSelectionView.OnSubmited += () => Confirm();
			learnerSelectionView.OnSelected += index => SelectLearner(index);

			// Backing out of the skill view follows the same rules as the device back key.
			skillSelectionView.OnBacked += SceneBackKeyDelegate;

			commonHeader.SwitchButton.OnClick(() => learnerSelectionView.SwitchThumbnailMode());
		}

		public override void SceneBackKeyDelegate()
		{
			// Do not back if tutorial guide is still not finished.
			if (tutorialHelper.Blocked)
			{
				return;
			}

			switch (viewMode)
			{
				case ViewMode.LearnerSelection:
				{
					// Do not back if card game has been finished.
					if (!cardGameFinished)
					{
						base.SceneBackKeyDelegate();
					}
					break;
				}
				case ViewMode.SkillSelection:
				{
					// Return to LearnerSelection view at once if not tutorial.
					if (session.Tutorial)
					{
						// おっと、入力してないぜ
						if (context.Learners.Any(l => l.Exchanges.Any(e => !e.Selection && e.Available)))
						{
							// The continue guide is shown while any learner still has an exchange
							// that is available but unselected; otherwise the confirmation guide
							// leads into Confirm.
							tutorialHelper.ShowContinueGuide();
						}
						else
						{
							tutorialHelper.ShowConfirmationGuide(() => Confirm());
						}
					}
					// Runs after either tutorial guide as well as outside the tutorial.
					ChangeView(ViewMode.LearnerSelection);
					break;
				}
			}
		}

		public override void SceneStart(StorySession session)
		{
			// Stored even when null, so Finish returns at once if it is ever reached.
			this.session = session;

			if (session == null)
			{
				return;
			}

			tutorialHelper.InitializeFlags(session);

			// Any step other than CardGame counts as finished.
			cardGameFinished = session.CurrentStep != StorySessionStep.CardGame;

			var teamMembers = Manager.Player.Team.Get.order.GetStartingMembers();
			var characters  = teamMembers.Select(c => c.Character).ToArray();
			// The local is never initialized as a whole, so both branches must set both fields
			// before it is used.
			ExchangeResource resource;

			if (cardGameFinished)
			{
				resource.cardScore      = session.FinalScore.CardScore;
				resource.bondsEvidence  = session.FinalScore.BondsEvidence;
			}
			else
			{
				resource.cardScore      = SuccessCardManager.I.GameScore.CardScore;
				resource.bondsEvidence	= SuccessCardManager.I.GameScore.BondsEvidence;
			}

			context = new SkillSelector(characters, session.Story.storyId, resource);

			learnerSelectionView.Setup(context);
			skillSelectionView.Setup(context);

			// viewMode still holds its default here.
			ChangeView(viewMode);

			// The back button appears only while the card game is unfinished, which matches the
			// back-key rule that blocks leaving afterwards.
			commonHeader.CommonBackButton.gameObject.SetActive(!cardGameFinished);
			commonHeader.TitleOnly.gameObject.SetActive(cardGameFinished);

			// Tutorial guide.
			tutorialHelper.ShowOverallGuide(() => SelectLearner(0));
		}

		void ChangeView(ViewMode viewMode)
		{
			learnerSelectionView.gameObject.SetActive(viewMode == ViewMode.LearnerSelection);
			skillSelectionView.gameObject.SetActive(viewMode == ViewMode.SkillSelection);

			switch (viewMode)
			{
				case ViewMode.LearnerSelection:
				{
					// 画面側を表示として更新させたい時はRefreshではなくRenew.
					learnerSelectionView.Renew();
					break;
				}
				case ViewMode.SkillSelection:
				{
					// Part of the tutorial chain: it selects a skill, shows the acception guide
					// and then backs out to the learner view.
					skillSelectionView.Renew();
					//スキル選択のチュートリアルガイド
					tutorialHelper.ShowSelectionGuide(() =>
					{
						//スキル選択
						skillSelectionView.SelectSomething();
						//スキル選択を承認ガイド
						tutorialHelper.ShowAcceptionGuide(() =>
						{
							SceneBackKeyDelegate();
						});
					});
					break;
				}
			}

			// Set after the views switch, so later back-key handling sees the new mode.
			this.viewMode = viewMode;
		}

		void SelectLearner(int index)
		{
			// The index is set before ChangeView renews the skill view, so the renew shows this
			// learner.
			skillSelectionView.SetLearnerIndex(index);
			ChangeView(ViewMode.SkillSelection);
		}

		void Confirm()
		{
			// 干渉しないのが望ましいのでイレギュラー的に処理
			if (session.Tutorial)
			{
				// In the tutorial, Confirm stops when no exchange of any learner is selected.
				if (context.Learners.All(l => l.Exchanges.All(e => !e.Selection)))
				{
					tutorialHelper.ShowSelectionWarning();
					return;
				}
			}

			// Emits one Unit at once, so the following dialogs still open when no abort dialog is
			// needed.
			IObservable<Unit> observable = Observable.ReturnUnit();

			if (!cardGameFinished)
			{
				var arg = new OkCancelDialog.Argument
				{
					title = NonMonoSingleton<Localize>.I.Get("SuccessAbortDialogTitle"),
					description = NonMonoSingleton<Localize>.I.Get("SuccessAbortDialogDescription"),
					okButton = OkCancelDialog.ButtonParameter.Ok(NonMonoSingleton<Localize>.I.Get("submitInJapanese")),
					cancelButton = OkCancelDialog.ButtonParameter.Cancel()
				};

				arg.okButton.color = OkCancelDialog.ButtonColor.Yellow;

				// Where(r => r) drops a cancel, which ends the chain before Finish.
				observable = OkCancelDialog.OpenAsObservable(arg).Where(r => r).AsUnitObservable();
			}

			// True when any exchange's selection differs from its learned state; if nothing
			// differs, the not-modified dialog is shown instead.
			var selected = context.Learners.Any(l => l.Exchanges.Any(e => e.Selection != e.Learned));

			if (selected)
			{
				observable = observable
					.ContinueWith(_ => SkillSelectionConfirmDialog.OpenAsObservable(context).Where(r => r).AsUnitObservable());
			}
			else
			{
				observable = observable
					.ContinueWith(_ => OkCancelDialog.ShowSimpleDialog(NonMonoSingleton<Localize>.I.Get("SuccessSkillNotModefiedDialogTitle"), NonMonoSingleton<Localize>.I.Get("SuccessSkillNotModefiedDialogDescription")).Where(r => r).AsUnitObservable());
			}

			// Finish runs only if every dialog in the chain returned true.
			observable.Subscribe(_ => Finish());
		}

		void Finish()
		{
			if (session == null)
			{
				return;
			}

			// Finish card game as abort if not.
			if (!cardGameFinished)
			{
				// The game is aborted before its score and result are recorded into the session,
				// and only then is the manager reset.
				SuccessCardManager.I.Abort();

				session.FinishCardGame(SuccessCardManager.I.GameScore, SuccessCardManager.I.GameResult);
				SuccessCardManager.I.Reset();
			}

			var finishTask = new StoryFinishTask(session.Story.storyId);

			if (context != null)
			{
				// Sends one entry per learner, each listing only that learner's selected skill
				// ids.
				finishTask.AddRequestBody("userCharacterSkills", context.Learners.Select(l => new SkillListForFinishRequest(l)).ToArray());

				// Only when the card game has been finished in the session
				if (session.CardGameData != null)
				{
					finishTask.AddRequestBody("commandHistory", session.CardGameData.CommandHistory);
					finishTask.AddRequestBody("dealerHistory", session.CardGameData.DealerHistory);
				}
			}

			var info = new NetworkManager.TaskListInfo(finishTask);
			info.OnSuccess += () =>
			{
				// The converted budget is saved on the session before the scene changes to the
				// result scene.
				session.ConvertedClubBudget = finishTask.GetDeserialized<StoryFinishResponse>().convertedClubBudget;

				// Delete backup because story session data will be processed on the server after here.
				CryptedStoryStore.DeleteBackup();

				SuccessManager.I.LastClearStoryId = session.Story.storyId;

				SuccessResultScene.ChangeScene(session, SceneOption.None);
			};
			info.OnError += response =>
			{
				// The error dialog offers only an OK button; closing it abandons the session and
				// returns to the title scene.
				if (HandlingErrorCodes.Contains(response.error.code))
				{
					var dialogArg = new OkCancelDialog.Argument
					{
						title  = NonMonoSingleton<Localize>.I.Get("Error"),
						description = response.errorMessage,
						okButton    = new OkCancelDialog.ButtonParameter
						{
							text  = NonMonoSingleton<Localize>.I.Get("submitInJapanese"),
							color = OkCancelDialog.ButtonColor.Yellow,
						},
						cancelButton = null,
					};

					OkCancelDialog.OpenAsObservable(dialogArg).Subscribe(_ =>
					{
						SuccessManager.AbortGame(session);
						TitleScene.ChangeScene();
					});
				}
				else
				{
					NetworkManager.ShowApiErrorDialog(response);
				}
			};

			PersistentSingleton<NetworkManager>.I.Connect(info);
		}
	}
}
