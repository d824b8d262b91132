/*
 * Builds the match top screen and routes the player from an opponent button to the match
 * confirmation scene. InitView wires the reward and help buttons, shows the act cost and sets the
 * stadium background. After the captain assets finish downloading, it plays a timed matching
 * effect, binds the opponent buttons and sets up the promotion battle UI. The isMatchingDone flag
 * is set when that effect finishes or when the object is disabled, and it gates opponent clicks
 * and the promotion effect. Two persisted youth-rank values make the promotion effect and the
 * victory-condition dialog appear once per rank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Master.Character;
using Minerel.Manager;
using Minerel.Match;
using Minerel.Match.VictoryCondition;
using Minerel.Tutorial;
using Minerel.Dialog;

using Observable = UniRx.Observable;

namespace Minerel.Scene
{
	/// <summary>
	/// Expects InitView to be called once the match list is known; OnEnable and OnDisable then
	/// restore or cancel the matching effect each time the screen is shown or left.
	/// </summary>
	public class MatchTopView : MonoBehaviour
	{

		[SerializeField]
		private MatchCommonAnimationBg matchCommonAnimationBg = null;

		[SerializeField]
		private Text actionPoint = null;

		[SerializeField]
		private Button buttonRewardConfirmationInteractable = null;

		[SerializeField]
		private GameObject buttonRewardConfirmationNotInteractable = null;

		[SerializeField]
		private Button buttonHelpInteractable = null;

		[SerializeField]
		private GameObject buttonHelpNotInteractable = null;

		[SerializeField]
		private Button[] selectOpponentButton = null;

		[SerializeField]
		private GameObject promotionObject = null;

		[SerializeField]
		private MatchPromotionEffect promotionEffectObject = null;

		[SerializeField]
		private Image promotionIconDummy = null;

		[SerializeField]
		private MatchTopVictoryConditionState victoryConditionState = null;

		[SerializeField]
		private Button victoryConditionInformationButton = null;

		[SerializeField]
		private GameObject matchTopAnimation = null;

		[SerializeField]
		private GameObject matchingBase = null;

		[SerializeField]
		private GUI.CommonHeader commonHeader = null;

		[SerializeField]
		private GameObject objectAnimationOpponents = null;

		[SerializeField]
		private GameObject objectNormalSchoolName = null; // 通常表示の校名の参照

		[SerializeField]
		private Text textPromotionSchoolName = null; // 昇進試合時に表示する校名の参照

		[SerializeField]
		private MatchTopYouthRankup matchTopYouthRankup = null; // 段位表示部の制御

		/// <summary>
		/// Set to true only in MatchTopPromotion, when a promotion battle is currently available;
		/// read by opponentButtonClick and passed on to the confirmation scene.
		/// </summary>
		private bool isPromotionOccurring = false;

		/// <summary>
		/// Computed at the start of InitView and only passed through to the confirmation scene.
		/// </summary>
		private bool isYouthRankUpperLimit = false;

		/// <summary>
		/// This class never sets it back to false, so once the effect has run or been cut short by
		/// OnDisable, later visits skip the effect and jump straight to the final opponent layout.
		/// </summary>
		private bool isMatchingDone = false; // マッチング中演出が跳ばされていないかチェック

		/// <summary>
		/// Holds the pending delayed subscription so OnDisable can cancel it; cleared to null when
		/// the delay fires.
		/// </summary>
		private System.IDisposable observerMatching = null; // マッチング中演出が跳ばされていないかチェックするためのイベントリスナー

		/// <summary>
		/// Stores the youth rank for which the promotion close-up effect last played; default 0.
		/// Example: stored 3 and current rank 4 means the effect plays and 4 is stored, so it does
		/// not play again at rank 4.
		/// </summary>
		private static int AlreadyCheckYouthRankPromotionBattleEffect
		{
			set { PrefUtil.SetInt("AlreadyCheckYouthRankPromotionBattleEffect", value); }
			get { return PrefUtil.GetInt("AlreadyCheckYouthRankPromotionBattleEffect", 0); }
		}

		/// <summary>
		/// Same once-per-rank record for the promotion victory-condition dialog; written only when
		/// the player proceeds from that dialog.
		/// </summary>
		private static int AlreadyShowPromotionVictoryConditionDialog
		{
			set { PrefUtil.SetInt("AlreadyShowPromotionVictoryConditionDialog", value); }
			get { return PrefUtil.GetInt("AlreadyShowPromotionVictoryConditionDialog", 0); }
		}

		private const string PromotionIconPrefabPath = "AnimationPrefabs/Match/Pre_CinderellaMatch_PromotionIcon";
		private const float TutorialDelay = 1.2f; // チュートリアルのダイアログ表示までのディレイ
		/// <summary>
		/// Seconds that the update stream is delayed before the matching effect is replaced by the
		/// opponent animation.
		/// </summary>
		private const double MatchingTime = 1.6f; // マッチング中演出が何秒続くか
		private const string KeyPreviousYell = "Match.PreviousYell";

		/// <summary>
		/// PlayerPrefs.GetInt returns 0 when the key has never been written.
		/// </summary>
		public static int GetPreviousYell()
		{
			return PlayerPrefs.GetInt(KeyPreviousYell);
		}

		/// <summary>
		/// Save flushes the value to disk right away instead of waiting for the application to
		/// quit.
		/// </summary>
		public static void SetPreviousYell(int value)
		{
			PlayerPrefs.SetInt(KeyPreviousYell, value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// On the first enable isMatchingDone is false, so the opponent animator stays disabled
		/// until the matching effect turns it on. On later enables, the current state is replayed
		/// at its last frame, so the buttons show their settled state and
		/// IsOpponentButtonInteractable sees normalizedTime of at least 1.
		/// </summary>
		private void OnEnable()
		{
			if ( commonHeader == null )
			{
				Debug.LogError("[MatchTopView.OnEnable] commonHeader is null.");
			}
			else
			{
				commonHeader.SetTitle("MatchTopName");
			}

			// マッチング中演出から変わってる状態を表示
			if (objectAnimationOpponents != null)
			{
				var animator = objectAnimationOpponents.GetComponent<Animator>();
				if ( animator == null )
				{
					Debug.LogError("[MatchTopView.OnEnable] animator is null");
				}
				else
				{
					// マッチング中演出が跳ばされてなければ、演出。跳ばされていたら相手を表示させるための演出を終了
					if (!isMatchingDone)
					{
						animator.enabled = false;
					}
					else
					{
						matchTopAnimation.SetActive(true);
						animator.enabled = true;
						var currentState = animator.GetCurrentAnimatorStateInfo(0);
						var currentHashname = currentState.shortNameHash;
						// A normalized time of 1.0 jumps to the end of the current state on layer
						// 0 instead of replaying the whole animation.
						animator.Play(currentHashname, 0, 1.0f); // 勝ち抜いて帰ってきた各相手アニメーションの最終フレームを
						animator.speed = 1f; // このシーンに戻ってきた場合はアニメーションが演出前の状態で停止するため、ここに入る度に再生させるように
					}
				}
			}

			// 段位変動の表示処理
			AnimateYouthRankup();
		}

		/// <summary>
		/// 遷移した際にマッチング中演出が含まれているため、マッチング中演出中はイベントを破棄
		/// </summary>
		private void OnDisable()
		{
			// Cancels a matching delay that has not fired yet, so its callback cannot switch
			// objects on while the screen is inactive.
			if ( this.observerMatching != null )
			{
				this.observerMatching.Dispose();
			}
			matchingBase.SetActive(false); // 遷移元演出透過防止
			// Because of this, the next OnEnable takes the replay branch and opponent buttons
			// become clickable without waiting for the effect.
			isMatchingDone = true; // マッチング演出が破棄されたとき、演出済みを表す
		}

		/// <summary>
		/// A missing config is treated the same as the top rank, so the confirmation scene is told
		/// the rank cannot rise further.
		/// </summary>
		private void CheckYouthRankUpperLimit()
		{
			var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig( Manager.Player.User.Get.user );
			this.isYouthRankUpperLimit = (youthRankConfig == null) || (0 == youthRankConfig.promotionBattleId); // 昇進試合IDが0（未設定時のデフォルト値）なら上限の段位
		}

		/// <summary>
		/// Header, button wiring and cost are set even when cinderellaMatches is null. Background,
		/// opponents, promotion UI and tutorial need a non-null argument. Everything that depends
		/// on opponents runs inside the download callback, after the loading screen.
		/// </summary>
		public void InitView(CinderellaMatches cinderellaMatches)
		{
			// 昇進試合を行うことがでるかどうかをチェック
			this.CheckYouthRankUpperLimit();

			// 交流試合報酬ボタン押下
			if (this.buttonRewardConfirmationInteractable == null)
			{
				Debug.LogError("buttonRewardConfirmationInteractable is null");
			}
			else
			{
				// Rewards are limited to the user's current youth rank and sorted by required yell
				// descending, then by id ascending. Example: (id 1, 100), (id 4, 300) and (id 2,
				// 300) list as id 2, id 4, id 1.
				buttonRewardConfirmationInteractable.OnOneClick(() =>
				{
					// 遷移可能試合PT一覧を表示
					var rewardDataList = Master.CinderellaMatchPointReward
														.Where(a => a.youthRank == Manager.Player.User.Get.user.youthRank)
														.OrderByDescending(a => a.requireTotalYell)
														.ThenBy(a => a.id)
														.ToList();

					List<MatchPtRewardListDialog.RewardData> params_ = new List<MatchPtRewardListDialog.RewardData>();
					foreach (var reward in rewardDataList)
					{
						var data = new MatchPtRewardListDialog.RewardData();
						data.title = reward.title;
						data.point = reward.requireTotalYell;
						data.giftableId = reward.giftableId;
						data.giftableType = reward.giftableType;
						data.quantity = reward.quantity;
						params_.Add(data);
					}

					MatchPtRewardListDialog.Argument argument = new MatchPtRewardListDialog.Argument
																{
																	type = MatchTopScene.MatchViewType.Top,
																	totalPoint = Manager.Player.User.Get.user.yell.ToString(),
																	rewardDataList = params_,
																};

					DialogBase<MatchPtRewardListDialog, MatchPtRewardListDialog.Argument>.Open( argument );
				});
			}

			// 交流試合ヘルプボタン押下
			if ( this.buttonHelpInteractable == null )
			{
				Debug.LogError("buttonHelpInteractable is null");
			}
			else
			{
				buttonHelpInteractable.OnOneClick( () =>
				{
					// The help record is found by comparing its title with the localized text of
					// the key; an id of 12 would open the guide with the setup string "help/12".
					var help = Master.Help.FirstOrDefault(contents => contents.title == NonMonoSingleton<GUI.Localize>.I.Get("MatchTopHelpKey"));
					if (help == null)
					{
						Debug.LogError("[buttonHelpInteractable.OnOneClick] help record not found.");
					}
					else
					{
						var setupString = ("help/" + help.id.ToString());
						GUI.DialogBase<GuideDialog, string>.Open(setupString);
					}
				});
			}

			// Stays 0 when there is no rank config or the tutorial is at MatchPartBStart_1, so the
			// tutorial match shows and charges no act.
			var requireAct = 0;
			var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig( Manager.Player.User.Get.user );
			// 条件上必要なaactionpointを取得
			if (youthRankConfig != null && !TutorialData.IsTutorialProgress(TutorialProgress.MatchPartBStart_1))
			{
				requireAct = youthRankConfig.requireAct;
			}

			// 表示
			if ( actionPoint != null )
			{
				actionPoint.text = NonMonoSingleton<GUI.Localize>.I.Format("MainStoryConsumeAct", new object[]{ requireAct } );
			}

			// 相手試合情報表示
			if ( cinderellaMatches == null )
			{
				// Without match data only the buttons and cost label are set up; no background,
				// opponents or tutorial guidance are shown.
				return;
			}

			// 背景のセット
			int stadiumId = 0;
			// Any failure reading the Cinderella slot, such as a null list, too few entries or a
			// null entry, falls back to the sunflower stadium so the background is always set.
			try
			{
				stadiumId = cinderellaMatches.cinderellaMatches[(int)CinderellaMatch.Slot.Cinderella].stadiumId;
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.Message);
				stadiumId = SharedConstants.I.match.stadiums.sunflower;
			}

			matchCommonAnimationBg.SetBg( MatchCommon.MatchType.CinderellaMatch, stadiumId );

			// キャプテンのダウンロード
			var upperLimitAwakeningCaptainMasterIdList = new List<int>();
			if (cinderellaMatches.cinderellaMatches != null)
			{
				// Null entries are skipped so that only existing captains are queued for download.
				upperLimitAwakeningCaptainMasterIdList = cinderellaMatches.cinderellaMatches.Where(m => m != null).Select(m => m.UpperLimitAwakeningCaptainMasterId).ToList();
			}
			// The callback runs after the character assets are downloaded behind an opaque loading
			// screen with tips; the tutorial check below does not wait for it.
			AssetBundleManager.DownloadCharacterAssetsByCharacterIds(upperLimitAwakeningCaptainMasterIdList
																	 , () => {

				if ( cinderellaMatches.cinderellaMatches == null )
				{
					return;
				}

				// マッチング中演出の再生
				// 演出前は全校表示に変更
				this.UpdateAsObservable().Where(_ => gameObject.activeInHierarchy)
																				 .FirstOrDefault()
																				 .Subscribe(_ =>
				{
					// The outer subscription waits for the first Update in which the object is
					// active in the hierarchy, so the delay measured below starts only once the
					// screen is visible.
					if (matchTopAnimation != null && matchingBase != null)
					{
						// When the effect already ran or was interrupted, nothing is replayed and
						// OnEnable has already shown the final state.
						if (!isMatchingDone)
						{
							matchingBase.SetActive(true);

							// Delaying the update stream by MatchingTime and taking its first item
							// fires the callback once, about 1.6 seconds later; AddTo ends the
							// subscription when this component is destroyed.
							observerMatching =
											Observable.FirstOrDefault(Observable.Delay(this.UpdateAsObservable(), System.TimeSpan.FromSeconds(MatchingTime)))
													  .Subscribe(routine =>
													  {
														  matchTopAnimation.SetActive(true);
														  matchingBase.SetActive(false);

														  // 各相手選択ボタンを初期状態でアニメーションさせておく用（OnEnable時に、この後の処理で有効にしている）
														  if (objectAnimationOpponents != null)
														  {
															  var animator = objectAnimationOpponents.GetComponent<Animator>();

															  if ( animator == null )
															  {
																  Debug.LogError("[MatchTopView.InitView] animator is null");
															  }
															  else
															  {
																  // Enabling the animator starts the opponent button
																  // animation, whose completion
																  // IsOpponentButtonInteractable waits for.
																  animator.enabled = true;
															  }
														  }

														  // Cleared so that a later OnDisable does not dispose
														  // a subscription that has already completed.
														  observerMatching = null; // dispose用に
														  isMatchingDone = true; // 演出スキップ防止用に（マッチング中演出が行われた後に演出済みを表す）
													  })
													  .AddTo(this);
						}
					}

				});

				// 相手情報のセット
				SetOpponentImage(requireAct, cinderellaMatches.cinderellaMatches, youthRankConfig);

				// 昇進試合関係
				if ((int)CinderellaMatch.Slot.Promotion < cinderellaMatches.cinderellaMatches.Count)
				{
					// The promotion slot entry is passed even when null; MatchTopPromotion logs
					// that case and skips the effect setup.
					var cinderellaMatch = cinderellaMatches.cinderellaMatches[(int)CinderellaMatch.Slot.Promotion];
					this.MatchTopPromotion(youthRankConfig, cinderellaMatch, requireAct);
				}
				else
				{
					Debug.LogError("!(index < cinderellaMatches.cinderellaMatches.Count)");
				}
			}, null, LoadingScreen.ScreenType.OpaqueWithTips );

			// チュートリアルを通過していなければ、手ほどきを表示する
			if ( TutorialData.GetTutorialFinished() == false )
			{
				// The tutorial points at the Cinderella slot button and, when tapped, goes to
				// confirmation through ExecuteTutorial's own path.
				this.ExecuteTutorial(this.selectOpponentButton[(int)CinderellaMatch.Slot.Cinderella]
									 , requireAct
									 , cinderellaMatches.cinderellaMatches
									 );
			}
		}

		/// <summary>
		/// 昇進試合の制御
		/// </summary>
		/// <param name="youthRankConfig"></param>
		/// <param name="cinderellaMatch"></param>
		/// <param name="requireAct"></param>
		private void MatchTopPromotion(CinderellaMatchYouthRankConfig youthRankConfig, CinderellaMatch cinderellaMatch, int requireAct)
		{
			// Runs only when a promotion battle is available. It shows the promotion icon and sets
			// up the close-up effect for the promotion captain. It swaps the school name display
			// and, when the condition type is one to show, displays the promotion victory
			// condition and its info button.
			if ( MatchCommon.IsPromotionOccurring( Manager.Player.User.Get.user, youthRankConfig ) )
			{
				this.isPromotionOccurring = true;

				promotionObject.SetActive(true);
				InstantiatePromotionIcon();

				// 演出関係
				if ( cinderellaMatch == null )
				{
					Debug.LogError("cinderellaMatch is null");
				}
				else
				{
					Character promotionCharacter = null;

					var character = Master.Character.Get(cinderellaMatch.captainMasterId);
					if (character != null)
					{
						promotionCharacter = character;
						// While the effect has not played for this rank, the reward and help
						// buttons are swapped for their disabled versions until
						// DelegateAfterPromotionBattleEffect restores them.
						if (IsPromotionEffectReady(youthRankConfig, promotionCharacter))
						{
							// 挑戦ボタン押下不可に変更
							SetRewardButtonInteractable(false);
							SetHelpButtonInteractable(false);
						}
					}

					// 演出メンバーの校名表記を変更
					if (objectNormalSchoolName != null && textPromotionSchoolName != null)
					{
						// The text of the normal school name is copied into the promotion label,
						// and the normal one is hidden so only one name shows.
						var textNormalSchoolName = objectNormalSchoolName.GetComponentInChildren<Text>();
						if (textNormalSchoolName != null)
						{
							textPromotionSchoolName.text = textNormalSchoolName.text;
						}

						objectNormalSchoolName.SetActive(false);
					}

					// 演出後
					this.UpdateAsObservable().Where(_ => this.isMatchingDone && gameObject.activeInHierarchy)
																					 .FirstOrDefault()
																					 .Subscribe(_ =>
					{
						if ( this.isMatchingDone && gameObject.activeInHierarchy )
						{
							if ( youthRankConfig == null )
							{
								Debug.LogError("youthRankConfig is null.");
							}
							else if ( promotionCharacter == null )
							{
								Debug.LogError("promotionCharacter is null.");
							}
							else if ( promotionEffectObject == null )
							{
								Debug.LogError("promotionEffectObject is null.");
							}
							else if ( AlreadyCheckYouthRankPromotionBattleEffect != youthRankConfig.youthRank )
							{
								promotionEffectObject.InitEffect( promotionCharacter );
								AlreadyCheckYouthRankPromotionBattleEffect = youthRankConfig.youthRank;

								// Buttons are re-enabled one frame after InitEffect is called.
								Observable.NextFrame()
													.Subscribe(routine =>
								{
									DelegateAfterPromotionBattleEffect();
								}).AddTo(this);
							}
						}
					});

					// 昇進試合勝利条件の表示
					if ( Master.CinderellaMatchPromotionBattle.ObjectList == null )
					{
						Debug.LogError("Master.CinderellaMatchPromotionBattle.ObjectList is null");
					}
					else
					{
						// The battle is looked up by the current rank's promotionBattleId; the
						// condition type comes from the win condition id and the required clear
						// streak.
						var promotionBattle = Master.CinderellaMatchPromotionBattle.Get(youthRankConfig.promotionBattleId);
						if (promotionBattle == null)
						{
							Debug.LogError("promotionBattle is null");
						}
						else
						{
							var type = global::Minerel.Match.VictoryCondition.Common.GetType(promotionBattle.matchWinConditionId, promotionBattle.requireConditionClearStreak);
							var isShow = global::Minerel.Match.VictoryCondition.Common.IsShow(type);
							Minerel.Match.VictoryCondition.Data vcData = null;
							if (isShow)
							{
								var dataArgument = new global::Minerel.Match.VictoryCondition.Common.GetDataArgument();
								dataArgument.type = type;
								dataArgument.matchWinConditionId = promotionBattle.matchWinConditionId;
								dataArgument.requireConditionClearStreak = promotionBattle.requireConditionClearStreak;
								dataArgument.currentWinStreak = cinderellaMatch.currentWinStreak;
								dataArgument.schoolName = cinderellaMatch.schoolName;
								dataArgument.schoolSuffix = cinderellaMatch.schoolSuffix;
								dataArgument.characterId = cinderellaMatch.UpperLimitAwakeningCaptainMasterId;
								dataArgument.winConditionHint = promotionBattle.winConditionHint;
								dataArgument.userHint = promotionBattle.userHint;
								dataArgument.isPromotionOccurring = isPromotionOccurring;
								vcData = global::Minerel.Match.VictoryCondition.Common.GetData(dataArgument);
								// The state panel is filled only for types that IsShow accepts;
								// otherwise vcData stays null.
								victoryConditionState.Show(vcData);
							}

							if (victoryConditionInformationButton == null)
							{
								Debug.LogError("victoryConditionInformationButton is null");
							}
							else
							{
								// The info button is visible only when the condition is shown, and
								// its click opens the dialog for the promotion slot with the data
								// shown in the panel.
								victoryConditionInformationButton.gameObject.SetActive(isShow);
								if (isShow)
								{
									victoryConditionInformationButton.OnOneClick(() => { this.VictoryConditionDialog((int)CinderellaMatch.Slot.Promotion, youthRankConfig, cinderellaMatch, requireAct, type, vcData); });
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 昇進・大写し演出可能かを返す
		/// </summary>
		/// <param name="youthRankConfig"></param>
		/// <param name="promotionCharacter"></param>
		/// <returns>現在の段位で未演出ならtrue</returns>
		private bool IsPromotionEffectReady(CinderellaMatchYouthRankConfig youthRankConfig, Character promotionCharacter)
		{
			// 存在確認
			if ( youthRankConfig == null )
			{
				// Returns true only when the config, the character and the effect object all exist
				// and the stored rank differs from the current one; MatchTopPromotion uses it to
				// disable the reward and help buttons.
				return false;
			}
			if ( promotionCharacter == null )
			{
				return false;
			}
			if ( promotionEffectObject == null )
			{
				return false;
			}

			// 演出可能状態かつ、未演出化
			if ( AlreadyCheckYouthRankPromotionBattleEffect != youthRankConfig.youthRank )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// チュートリアルの手ほどき表示を行う
		/// </summary>
		/// <param name="button"></param>
		private void ExecuteTutorial(Button button, int requireAct, List<CinderellaMatch> cinderellaMatchList)
		{
			// Acts only at tutorial step MatchPartBStart_1. It opens nine commentary pages after
			// TutorialDelay, then a guide finger on the given button. Tapping there goes straight
			// to confirmation with a one-win condition and no condition state, without the
			// IsOpponentButtonInteractable check.
			if ( TutorialData.GetTurorialProgressEnum() == TutorialProgress.MatchPartBStart_1 )
			{
				List<CommentaryData> data = new List<CommentaryData>();
				data.Add( new CommentaryData("match_5b_1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_2", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_3", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_4", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData(3, CommentaryPattern.Image, true, true, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_5", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_6", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_7", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				data.Add( new CommentaryData("match_5b_8", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false) );
				TutorialCommentaryDialog.OpenAsObservableWithDelay(data, TutorialDelay, false)
										.Subscribe(b => {
					var fingerData = new GuideFingerData();
					fingerData.target = button.gameObject;
					fingerData.direction = GuideFingerData.Direction.Down;
					fingerData.fingerPosition = new Vector2( 100f, 42f );
					DialogBase<TutorialGuideFingerDialog, GuideFingerData, UniRx.Unit>.OpenAsObservable(fingerData, false)
																					  .Subscribe(onClicked => {
																							// Guards the slot index against a list that is
																							// shorter than expected.
																							if ( (int)CinderellaMatch.Slot.Cinderella < cinderellaMatchList.Count )
																							{
																								var cinderellaMatch = cinderellaMatchList[(int)CinderellaMatch.Slot.Cinderella];
						TransitionToMatchConfirmation( cinderellaMatch, (int)CinderellaMatch.Slot.Cinderella, requireAct, isPromotionOccurring, isYouthRankUpperLimit, Common.Type.OneWin, null );
					}
					else
					{
						Debug.LogError("!(index < cinderellaMatchList.Count)");
					}
				});
				});
			}
		}

		/// <summary>
		/// 昇進アイコンを表示する
		/// </summary>
		private void InstantiatePromotionIcon()
		{
			// Loads the icon prefab, parents it under promotionObject at the local position of the
			// placeholder image, then replaces its shaders; a missing prefab only logs an error.
			var promotionIconPrefab = ResourceManager.I.LoadObject<GameObject>( PromotionIconPrefabPath, null );
			if ( promotionIconPrefab == null )
			{
				Debug.LogError("prefab not found.[AnimationPrefabs/Match/Pre_CinderellaMatch_PromotionIcon]");
				return;
			}

			var obj = GameObjectUtil.Instantiate(promotionIconPrefab, promotionObject.transform, null);
			if ( obj != null )
			{
				obj.transform.localPosition = promotionIconDummy.transform.localPosition;

				// シェーダーの差し替え
				GameObjectUtil.ReplaceShader(obj);
			}
		}

		/// <summary>
		/// 各相手の情報を画像に反映する
		/// </summary>
		/// <param name="requireAct">必要なアクションポイント</param>
		/// <param name="cinderellaMatchList">各相手の試合情報</param>
		/// <param name="youthRankConfig">現在の段位設定</param>
		private void SetOpponentImage(int requireAct, List<CinderellaMatch> cinderellaMatchList, CinderellaMatchYouthRankConfig youthRankConfig)
		{
			// Binds each match to a button by a running count, not by list position: the count
			// grows only for matches bound to a button. Example: matches [A, null, C] bind A to
			// button 0 and C to button 1, and that count is the slot index passed on click.
			if ( selectOpponentButton == null )
			{
				return;
			}

			int count = 0;
			foreach ( var cinderellaMatch in cinderellaMatchList )
			{
				// A per-iteration copy, so each click handler captures its own index rather than
				// the final count.
				int index = count;

				if ( cinderellaMatch == null )
				{
					continue;
				}

				// Extra matches beyond the number of buttons are ignored.
				if ( selectOpponentButton.Length <= index )
				{
					break;
				}

				if ( selectOpponentButton[index] == null )
				{
					Debug.LogError("selectOpponentButton [index] is null. index: " + index);
					continue;
				}

				// 相手の情報を設定
				var opponentButton = selectOpponentButton[index].GetComponentInChildren<MatchTopOpponentButton>();
				opponentButton.InitButton( cinderellaMatch );

				CinderellaMatchPromotionBattle promotionBattle = null; // Promotion用に宣言

				if ( Master.CinderellaMatchPromotionBattle.ObjectList == null )
				{
					Debug.LogError("Master.CinderellaMatchPromotionBattle.ObjectList is null");
				}
				else if ( youthRankConfig != null )
				{
					// The same promotion battle is fetched for every button; opponentButtonClick
					// uses it only for the promotion slot.
					promotionBattle = Master.CinderellaMatchPromotionBattle.Get(youthRankConfig.promotionBattleId);
				}

				selectOpponentButton[index].OnOneClick( () =>
				{
					// Clicks during the matching effect or before the opponent animation finishes
					// are ignored rather than queued.
					if ( this.IsOpponentButtonInteractable() )
					{
						this.opponentButtonClick(index, youthRankConfig, promotionBattle, cinderellaMatch, requireAct);
					}
				});

				count++;
			}
		}

		/// <summary>
		/// True only when the matching effect is done and the layer 0 state has reached
		/// normalizedTime 1; a missing animation object or animator keeps every button locked.
		/// </summary>
		private bool IsOpponentButtonInteractable()
		{
			// マッチング中演出中はボタンが押せないように制御（マッチング中演出で変化した状態を守る）
			if (!isMatchingDone)
			{
				return false;
			}

			// アニメーションが再生されきっていないと押せないように
			if (objectAnimationOpponents != null)
			{
				var animator = objectAnimationOpponents.GetComponent<Animator>();
				if (animator == null)
				{
					Debug.LogError("[MatchTopView.IsOpponentButtonInteractable] animator is null");
				}
				else
				{
					var currentState = animator.GetCurrentAnimatorStateInfo(0);
					if (currentState.normalizedTime >= 1f)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 各相手のボタンを押下したときの動作設定
		/// </summary>
		/// <param name="index"></param>
		/// <param name="youthRankConfig"></param>
		/// <param name="promotionBattle"></param>
		/// <param name="cinderellaMatch"></param>
		/// <param name="requireAct"></param>
		private void opponentButtonClick(int index, CinderellaMatchYouthRankConfig youthRankConfig, CinderellaMatchPromotionBattle promotionBattle, CinderellaMatch cinderellaMatch, int requireAct)
		{
			// Defaults to a one-win condition with no state. Only the promotion slot during a
			// promotion period computes the real condition. The first time per rank the condition
			// is one to show, the dialog opens and the transition waits for the player; otherwise
			// it transitions at once with the computed state.
			Common.Type conditionType = Common.Type.OneWin;
			var isVictoryConditionShow = false;
			Minerel.Match.VictoryCondition.Data vcData = null;
			if ( this.isPromotionOccurring == true )
			{
				if (index == (int)CinderellaMatch.Slot.Promotion && promotionBattle != null)
				{
					conditionType = Common.GetType(promotionBattle.matchWinConditionId, promotionBattle.requireConditionClearStreak);
					isVictoryConditionShow = Common.IsShow(conditionType);
					var dataArgument = new Common.GetDataArgument();
					dataArgument.type = conditionType;
					dataArgument.matchWinConditionId = promotionBattle.matchWinConditionId;
					dataArgument.requireConditionClearStreak = promotionBattle.requireConditionClearStreak;
					dataArgument.currentWinStreak = cinderellaMatch.currentWinStreak;
					dataArgument.schoolName = cinderellaMatch.schoolName;
					dataArgument.schoolSuffix = cinderellaMatch.schoolSuffix;
					dataArgument.characterId = cinderellaMatch.UpperLimitAwakeningCaptainMasterId;
					dataArgument.winConditionHint = promotionBattle.winConditionHint;
					dataArgument.userHint = promotionBattle.userHint;
					dataArgument.isPromotionOccurring = isPromotionOccurring;
					vcData = Common.GetData(dataArgument);
					if ( isVictoryConditionShow && AlreadyShowPromotionVictoryConditionDialog != youthRankConfig.youthRank )
					{
						VictoryConditionDialog(index, youthRankConfig, cinderellaMatch, requireAct, conditionType, vcData);
						return;
					}
				}
			}

			TransitionToMatchConfirmation(cinderellaMatch, index, requireAct, isPromotionOccurring, isYouthRankUpperLimit, conditionType, vcData != null ? vcData.conditionState : null);
		}

		/// <summary>
		/// The rank is recorded only when the player chooses to proceed; closing the dialog
		/// otherwise leaves it unrecorded, so it opens again on the next click.
		/// </summary>
		private void VictoryConditionDialog(int index, CinderellaMatchYouthRankConfig youthRankConfig, CinderellaMatch cinderellaMatch, int requireAct, Common.Type type, Data data)
		{
			DialogBase<MatchVictoryConditionDialog, Data, bool>.OpenAsObservable(data, false)
															   .Subscribe(isNext => {
				if ( isNext )
				{
					AlreadyShowPromotionVictoryConditionDialog = youthRankConfig.youthRank;
					TransitionToMatchConfirmation( cinderellaMatch, index, requireAct, isPromotionOccurring, isYouthRankUpperLimit, type, data.conditionState );
				}
			});
		}

		/// <summary>
		/// 段位変動の表示
		/// </summary>
		private void AnimateYouthRankup()
		{
			// The rank change display is delegated to matchTopYouthRankup on every enable.
			if (matchTopYouthRankup == null)
			{
				Debug.LogError("matchTopYouthRankup is null");
				return;
			}

			matchTopYouthRankup.AnimateYouthRankup();
		}

		/// <summary>
		/// Called one frame after the promotion close-up starts, undoing the lock applied in
		/// MatchTopPromotion.
		/// </summary>
		private void DelegateAfterPromotionBattleEffect()
		{
			// 挑戦ボタン押下可能に変更
			SetRewardButtonInteractable(true);
			SetHelpButtonInteractable(true);
		}

		private void SetRewardButtonInteractable(bool value)
		{
			if (buttonRewardConfirmationInteractable == null || buttonRewardConfirmationNotInteractable == null)
			{
				Debug.LogError("[MatchTopView.SetRewardButtonInteractable] reference to button is null.");
			}
			else
			{
				buttonRewardConfirmationInteractable.gameObject.SetActive(value);
				buttonRewardConfirmationNotInteractable.SetActive(!value);
			}
		}

		/// <summary>
		/// Same swap as for the reward button, applied to the help button pair.
		/// </summary>
		private void SetHelpButtonInteractable(bool value)
		{
			if (buttonHelpInteractable == null || buttonHelpNotInteractable == null)
			{
				Debug.LogError("[MatchTopView.SetHelpButtonInteractable] reference to button is null.");
			}
			else
			{
				buttonHelpInteractable.gameObject.SetActive(value);
				buttonHelpNotInteractable.SetActive(!value);
			}
		}

		/// <summary>
		/// 試合確認画面へ遷移するときの情報渡し
		/// </summary>
		public static void TransitionToMatchConfirmation(CinderellaMatch cinderellaMatch, int index, int requireAct, bool isPromotionOccurring, bool isYouthRankUpperLimit, Common.Type victoryConditionType, StateContentData victoryConditionState)
		{
			// 遷移先で必要となる対戦相手情報を作成
			var opponent = cinderellaMatch.GetOpponentMatchConfirmationUser();

			// 遷移先で必要となる比較情報を作成
			var isPromotionMatch = isPromotionOccurring && index == (int)CinderellaMatch.Slot.Promotion;

			// Static so the tutorial path can use it too. An index that is not a defined Slot
			// value falls back to Weak and logs the case; the character capacity check runs before
			// the act check.
			var slot = CinderellaMatch.Slot.Weak;
			if ( System.Enum.IsDefined(typeof(CinderellaMatch.Slot), index) )
			{
				slot = (CinderellaMatch.Slot)index;
			}
			else
			{
				Debug.LogError("index is not define in enum. weak is chosen for the opponent.");
			}

			// キャラクター枠の上限チェック
			if ( Manager.Player.Character.CanGetCharacter(Manager.Player.User.Get.user.characterCapacity) == false )
			{
				// When the character capacity is full, only the warning dialog opens and the scene
				// does not change.
				DialogBase<CharacterCapacityWarningDialog>.Open();

				return;
			}

			// 足りてるかチェック
			var actPoint = cinderellaMatch.willConsumeAct ? requireAct : 0;
			// When NotEnoughAct returns true the method stops here and stays on this screen.
			if ( MatchNotEnoughAct.NotEnoughAct( actPoint ) )
			{
				return;
			}

			// 確認画面へ遷移
			MatchConfirmationScene.Argument argument = new MatchConfirmationScene.Argument
													   {
															opponent = opponent,
															stadiumId = cinderellaMatch.stadiumId,
															weather = cinderellaMatch.weather,
															actPoint = actPoint,
															victoryConditionType = victoryConditionType,
															victoryConditionState = victoryConditionState,

															matchType = MatchCommon.MatchType.CinderellaMatch,
															slot = slot,
															isPromotionOccurring = isPromotionOccurring,
															isPromotionMatch = isPromotionMatch,
															isYouthRankUpperLimit = isYouthRankUpperLimit,
															eventId = null,
															eventMatchId = 0,
															eventTotalEvaluationPoint = 0,

														};

			// Event fields are left null or 0 because this path always passes the CinderellaMatch
			// type.
			SceneBase<MatchConfirmationScene, MatchConfirmationScene.Argument>.ChangeScene(argument, SceneOption.None);
		}
	}
}
