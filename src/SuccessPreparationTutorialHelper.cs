/*
 * Drives the first-run tutorial on the success preparation screen. IsFinished and InitializeFlags
 * use the tutorial story's finish count to decide whether the overall, order and supporter tips
 * count as already shown. Each Show method returns false when its tip is marked shown; otherwise
 * it starts a dialog chain and returns true. ShowOverallGuide ends by pointing at the start
 * button, and ShowOrderGuide walks through one order check row, swaps the row cards behind a fade
 * and points at the first next button. ShowPlayTimeWarning gates the start on a capacity check and
 * an OK/Cancel dialog, and the Show methods only read the tip flags, which InitializeFlags writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

using Minerel;
using Minerel.GUI;
using Minerel.Manager;
using Dialog = Minerel.Dialog;
using Tutorial = Minerel.Tutorial;

using DG.Tweening;

namespace Minerel
{
	namespace Scene.SuccessPreparation
	{
		// 成功の編成画面のチュートリアルフレーム進行のサポートクラス。
		public class SuccessPreparationTutorialHelper : MonoBehaviour
		{
			/// <summary>
			/// Objects highlighted by the info step of the overall guide.
			/// </summary>
			[SerializeField]
			private List<GameObject> infos;
			/// <summary>
			/// Objects highlighted by the story step of the overall guide.
			/// </summary>
			[SerializeField]
			private List<GameObject> stories;
			[SerializeField]
			private GameObject startButton;
			/// <summary>
			/// Parent of the order check rows: its first OrderCheckListItem supplies the
			/// highlighted objects, and its leading children are the rows whose cards
			/// ReplaceDeckCards swaps.
			/// </summary>
			[SerializeField]
			private RectTransform orderCheckList;
			/// <summary>
			/// Highlighted in the second order commentary; element 0 is also the finger target, so
			/// the list needs at least one entry.
			/// </summary>
			[SerializeField]
			private List<GameObject> orderNexts;
			/// <summary>
			/// Planning card ids for the deck slot, by row: row i gets replaceCardIds[i].
			/// </summary>
			[SerializeField]
			private int[] replaceCardIds;
			/// <summary>
			/// Length of each half of the overlay fade, so one card swap takes twice this: 1 s at
			/// the default 0.5.
			/// </summary>
			[SerializeField]
			private float replaceFadeTime = 0.5f;

			public bool IsFinished() {
				int storyId = SharedConstants.I.success.tutorialStoryId;
				Model.SuccessStory story = Player.SuccessStory.GetStory(storyId);
				// A missing tutorial story counts as finished, as does one finished at least once;
				// only a finishCount of 0 leaves the tutorial pending.
				return story == null || story.finishCount > 0;
			}

			public void InitializeFlags() {
				Tutorial.TutorialTipsType[] types = new Tutorial.TutorialTipsType[] {
					Tutorial.TutorialTipsType.SuccessOverall,
					Tutorial.TutorialTipsType.SuccessOrder,
					Tutorial.TutorialTipsType.SuccessSupporter,
				};
				// Writes the IsFinished result into all three tips, so before the tutorial story
				// is cleared false is passed and the guides can show again.
				Tutorial.TutorialData.SetTipsDisplayed(types, IsFinished());
			}

			public bool ShowOverallGuide(Action onNext) {
				if (Tutorial.TutorialData.GetTipsDisplayed(Tutorial.TutorialTipsType.SuccessOverall)) {
					return false;
				}

				// The handler is taken before the delay and disposed when the 0.5 s timer
				// terminates, so it covers only the wait and not the commentary.
				var handler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler(LoadingScreen.ScreenType.None);
				List<Dialog.CommentaryData> startRoundData =
					new List<Dialog.CommentaryData>
					{
						new Dialog.CommentaryData("successOverallGuide1-1", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Upside, true),
						new Dialog.CommentaryData("successOverallGuide1-2", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Upside, true),
						new Dialog.CommentaryData("successOverallGuide1-3", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Upside, true),
						new Dialog.CommentaryData("successOverallGuide1-4", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Upside, true),
						new Dialog.CommentaryData(12, Dialog.CommentaryPattern.Image, false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide2-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide2-2", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide3-1", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData(infos, false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide3-2", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Upside, false),
						new Dialog.CommentaryData(stories, false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide4-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Upside, false),
						new Dialog.CommentaryData("successOverallGuide4-2", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Upside, false),
					};
				
				// 0.5秒待ってから最初のダイアログを開く
				Observable.Timer(TimeSpan.FromSeconds(0.5))
					.DoOnTerminate(() => { handler.Dispose(); })
					.ContinueWith(_ =>
						Dialog.TutorialCommentaryDialog
						.OpenAsObservable(startRoundData)
					)
					.Subscribe(_ => {
						// Runs after the commentary dialog emits: the finger points vertically at
						// startButton, and onNext runs when the finger dialog emits, if it is
						// non-null.
						Dialog.GuideFingerData data =
							new Dialog.GuideFingerData() {
								target = startButton,
								direction = Dialog.GuideFingerData.Direction.Vertical,
							};
						Dialog.TutorialGuideFingerDialog
							.OpenAsObservable(data)
							.Subscribe(__ => { if (onNext != null) { onNext(); } });
					});
				// True only means the chain has started; it runs asynchronously, and the caller
				// learns of its end through onNext.
				return true;
			}

			public bool ShowOrderGuide(Action onNext) {
				if (Tutorial.TutorialData.GetTipsDisplayed(Tutorial.TutorialTipsType.SuccessOrder)) {
					return false;
				}

				// GetCharacters, GetCards and GetCharacterAndCards run while this list is built,
				// so orderCheckList must already hold its OrderCheckListItem when the method is
				// called.
				List<Dialog.CommentaryData> showData1 =
					new List<Dialog.CommentaryData> {
						new Dialog.CommentaryData("successOverallGuide7-1", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
						new Dialog.CommentaryData("successOverallGuide7-2", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
						new Dialog.CommentaryData("successOverallGuide7-3", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
						new Dialog.CommentaryData(GetCharacters(), false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide8-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide8-2", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData(GetCards(), false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide9-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData(GetCharacterAndCards(), false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide10-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide11-1", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
					};
				List<Dialog.CommentaryData> showData2 =
					new List<Dialog.CommentaryData> {
						new Dialog.CommentaryData("successOverallGuide12-1", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
						new Dialog.CommentaryData("successOverallGuide12-2", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Bottom, true),
						new Dialog.CommentaryData("successOverallGuide12-3", Dialog.CommentaryPattern.String, false, false, Dialog.CommentaryPosition.Upside, true),
						new Dialog.CommentaryData(orderNexts, false, true, Dialog.CommentaryPosition.Bottom, false),
						new Dialog.CommentaryData("successOverallGuide13-1", Dialog.CommentaryPattern.String, true, false, Dialog.CommentaryPosition.Bottom, false),
					};
				
				// orderNexts[0] is read here, so an empty orderNexts throws before any dialog
				// opens.
				Dialog.GuideFingerData data =
					new Dialog.GuideFingerData() {
						target = orderNexts[0],
						direction = Dialog.GuideFingerData.Direction.Down,
					};

				// Shown once the first commentary completes and disposed when the card swap
				// terminates, so it spans just the swap animation.
				var loadingHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();

				Dialog.TutorialCommentaryDialog.OpenAsObservable(showData1)
					.DoOnCompleted(() => {
						loadingHandler.Show(LoadingScreen.ScreenType.None);
					})
					// 空き枠を入れ替えるダイアログを開かずに編成を変更
					.ContinueWith(ReplaceDeckCards())
					.DoOnTerminate(() => {
						loadingHandler.Dispose();
					})
					.ContinueWith(
						Dialog.TutorialCommentaryDialog.OpenAsObservable(showData2)
					)
					.ContinueWith(
						Dialog.TutorialGuideFingerDialog.OpenAsObservable(data)
					)
					.Subscribe(_ => {
						onNext();
					})
					.AddTo(this);
				return true;
			}

			/// <summary>
			/// Returns false when the order tip is marked shown; otherwise it shows one dialog and
			/// returns true, and accept runs only after OK on the warning dialog.
			/// </summary>
			public bool ShowPlayTimeWarning(Action accept) {
				if (Tutorial.TutorialData.GetTipsDisplayed(Tutorial.TutorialTipsType.SuccessOrder)) {
					return false;
				}

				// キャラクター登録数が一杯なら
				if (!Player.Character.CanGetCharacter(Player.User.Get.user.characterCapacity)) {
					// 登録数オーバーのダイアログを出す
					CharacterCapacityWarningDialog.Open();
					// The play-time warning is skipped and accept is not called, so the start
					// stops at the capacity dialog.
					return true;
				}

				var strTitle       = NonMonoSingleton<LocalizeTutorial>.I.Get("successStartWarningDialogTitle");
				var strDescription = NonMonoSingleton<LocalizeTutorial>.I.Get("successStartWarningDialogDescription");
				// Where drops the cancel result, so cancelling only closes the dialog.
				Dialog.OkCancelDialog.ShowSimpleDialog(strTitle.localizeString, strDescription.localizeString)
				.Where(result=>result)
				// OKは1ボタンモーダルで実行してほしいので、OKを押された時の処理はここに記載
				.Subscribe(_ => {
					if(accept != null) {
						accept();
					}
				});
				return true;
			}

			/// <summary>
			/// All three helpers read the first OrderCheckListItem under orderCheckList and look up
			/// fixed child names; Transform.Find returns null for a missing name, so a renamed
			/// child throws at .gameObject.
			/// </summary>
			private List<GameObject> GetCharacters() {
				var checkItem = orderCheckList.GetComponentInChildren<OrderCheckListItem>().transform;
				return new List<GameObject> {
					checkItem.Find("CharacterThumbnail").gameObject,
				};
			}

			private List<GameObject> GetCards() {
				var checkItem = orderCheckList.GetComponentInChildren<OrderCheckListItem>().transform;
				return new List<GameObject> {
					checkItem.Find("DeckCard").gameObject,
					checkItem.Find("ShopCard1").gameObject,
					checkItem.Find("ShopCard2").gameObject
				};
			}

			/// <summary>
			/// Combines the character and card targets so one commentary step highlights the whole
			/// row.
			/// </summary>
			private List<GameObject> GetCharacterAndCards() {
				var checkItem = orderCheckList.GetComponentInChildren<OrderCheckListItem>().transform;
				return new List<GameObject> {
					checkItem.Find("CharacterThumbnail").gameObject,
					checkItem.Find("DeckCard").gameObject,
					checkItem.Find("ShopCard1").gameObject,
					checkItem.Find("ShopCard2").gameObject
				};
			}

			/// <summary>
			/// Wraps the card-swap tween in an observable that emits one Unit and completes when
			/// the sequence finishes; Observable.Create defers building and starting the tweens
			/// until subscription, which in ShowOrderGuide happens after the first commentary
			/// completes.
			/// </summary>
			private IObservable<Unit> ReplaceDeckCards() {
				return Observable.Create<Unit>(observer => {
					// シーケンスに追加しているため、アニメーションの終了を観測
					Action onFinish = null;
					// Rows beyond the shorter count stay unchanged: with 5 rows and 3 ids, rows 0
					// to 2 are swapped and rows 3 and 4 keep their cards.
					int itemMaxCount = Mathf.Min(orderCheckList.childCount, replaceCardIds.Length);
					Sequence seq = DOTween.Sequence();
					for (int i = 0; i < itemMaxCount; ++i) {
						Transform item = orderCheckList.GetChild(i);
						var card = Manager.Master.SuccessPlanningCard.Get(replaceCardIds[i]);
						var deckCard = new Model.SuccessPlanningCard(card, Model.SuccessPlanningCard.CardRootCategory.Story);
						// Join runs every card tween in parallel, so all rows fade together and
						// the whole sequence lasts one ReplaceCard length, 2 × replaceFadeTime.
						// The deck slot gets the new card, and null empties both shop slots.
						seq.Join(ReplaceCard(item.Find("DeckCard"), deckCard));
						seq.Join(ReplaceCard(item.Find("ShopCard1"), null));
						seq.Join(ReplaceCard(item.Find("ShopCard2"), null));
					}
					seq.OnComplete(() => {
						if(onFinish != null) {
							onFinish();
						}
					});
					// FromEvent stores the observer's callback in onFinish on subscribe and clears
					// it on unsubscribe; Take(1) turns the first completion signal into one OnNext
					// followed by OnCompleted.
					return Observable.FromEvent(c => {
							onFinish = c;
						}, _ => {
							onFinish = null;
						})
						.Take(1)
						.Subscribe(observer);
				});
			}

			private Sequence ReplaceCards(Transform parent, Model.SuccessPlanningCard deckCard) {
				Sequence seq = DOTween.Sequence();

				return seq;
			}
			
			/// <summary>
			/// Hides the change of one card summary behind a white overlay: the overlay fades in,
			/// the summary changes while the overlay is opaque, then the overlay fades out and is
			/// destroyed.
			/// </summary>
			private Sequence ReplaceCard(Transform cardSummaryRoot, Model.SuccessPlanningCard deckCard) {
				// マスク用のパネルを付け足し
				GameObject maskObject = new GameObject();
				RectTransform rt = maskObject.AddComponent<RectTransform>();
				// SetParent makes the overlay the last child, so it draws above the summary; the 0
				// to 1 anchors with zero offsets stretch it over the whole card root.
				rt.SetParent(cardSummaryRoot, false);
				rt.anchorMin = new Vector2(0f, 0f);
				rt.anchorMax = new Vector2(1f, 1f);
				rt.offsetMin = new Vector2(0f, 0f);
				rt.offsetMax = new Vector2(0f, 0f);
				UnityEngine.UI.Image image = maskObject.AddComponent<UnityEngine.UI.Image>();
				image.color = new Color(1f, 1f, 1f, 0f);

				// マスク用パネルでフェードアウト
				Tweener fadeoutTween = image.DOFade(1f, replaceFadeTime).SetEase(Ease.InSine)
				.OnComplete(() => {
					// サマリーを更新
					var summary = cardSummaryRoot.GetComponentInChildren<PlanningCardSummary>();
					// A null deckCard hides the summary, leaving the slot empty after the fade;
					// without a PlanningCardSummary, nothing changes beneath the overlay.
					if(summary) {
						if (deckCard != null) {
							summary.SetPlanningCard(deckCard, PlanningCardSummary.OwnerType.None);
						} else {
							summary.gameObject.SetActive(false);
						}
					}
				})
				;
				// マスク用パネルでフェードイン
				Tweener fadeinTween = image.DOFade(0f, replaceFadeTime).SetEase(Ease.OutSine)
				.OnComplete(() => {
					// User的にはフェードアウトしたものをフェードインしているように見せつつ、実はサマリーが切り替わっている
					// マスク用パネルを削除
					GameObject.Destroy(maskObject);
				})
				;
				
				// Append keeps the two fades in order, so the summary switch lands at full
				// opacity, replaceFadeTime into the sequence.
				Sequence seq = DOTween.Sequence();
				seq.Append(fadeoutTween);
				seq.Append(fadeinTween);
				return seq;
			}
		}
	}
}
