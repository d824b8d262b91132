/*
 * Runs the home screen. SceneStart either hands off to the tutorial or starts InitializeSequence.
 * That coroutine fetches data in two API batches, updates character assets and wires the buttons
 * in Init. It then works through a chain of possible detours: the login bonus scene, apology
 * dialogs, a resume prompt and the announcement scene. Each detour can end the sequence; if none
 * does, the star animation and the character voice follow. Request turns NetworkManager's success
 * callback into a yieldable wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Success;

namespace Minerel.Scene {
	[SceneManifest("MyPage", ClearHistory = true)]
	[TipsTag("common")]
	public class MyPageScene : SceneBase<MyPageScene, MyPageScene.Argument> {
		public class Argument { }

		[SerializeField] Button announcementButton = null;
		[SerializeField] CountPopupBalloon announcementCount = null;
		[SerializeField] Button presentButton = null;
		[SerializeField] CountPopupBalloon presentCount = null;
		[SerializeField] Button bulletinBoardButton = null;
		[SerializeField] Button shopButton = null;
		[SerializeField] Button shopButtonForSale = null;
		[SerializeField] Animator shopSale = null;
		[SerializeField] Button scoutButton = null;
		[SerializeField] Animator scoutNew = null;
		[SerializeField] Button characterMenuButton = null;
		[SerializeField] Button storyListButton = null;
		[SerializeField] CountPopupBalloon newStoryCount = null;
		[SerializeField] CinderellaStoryButton cinderellaStoryButton = null;
		[SerializeField] Button gameButton = null;
		[SerializeField] Button bannerButton = null;
		[SerializeField] MyPageCharacterViewer characterView = null;
		[SerializeField] MyPageTutorial tutorial = null;
		[SerializeField] GameObject fireGameButton = null;
		[SerializeField] CommonHeader commonHeader = null;
		[SerializeField] GameObject touchPrevent = null;

		public override void SceneStart(Argument arg) {
			// Any non-null argument, even an empty Argument, skips all loading and runs tutorial
			// part B.
			if (arg != null) {
				tutorial.PartB();
				return;
			}

			StartCoroutine(this.InitializeSequence());
		}

		IEnumerator InitializeSequence() {
			// The handler is held through both request batches, the asset update and Init, and is
			// disposed when the block ends, before any dialogs or animations.
			using (var modalLoading = ModalScreenManager.I.GetLoadingHandler(LoadingScreen.ScreenType.None)) {
				var taskItems = new List<ApiTask> { new MypageTask(), new LoginBonusTask() };
				yield return this.Request(taskItems);

				// Checked between the two batches so the rest of the data is not requested when
				// leaving for the bonus scene. The flag is cleared first so that coming back here
				// does not redirect again.
				if (TempDataManager.LoginBonusData.IsReceived) {
					TempDataManager.LoginBonusData.IsReceived = false;
					SceneBase<LoginBonusScene>.ChangeScene(SceneOption.None);
					yield break;
				}

				taskItems = new List<ApiTask> {
					new ApologiesTask(),
					new UserTask(),
					new CharactersTask(),
					new OrderTask(),
					new ItemsTask(),
					new MypageBannerTask(),
					new SuccessProgressTask()
				};
				yield return this.Request(taskItems);

				// Done before Init and characterView.Init, so the data they read is already
				// fetched.
				yield return AssetBundleManager.UpdateCharacterAssets();

				this.Init();
			}

			characterView.Init();

			if (TempDataManager.ApologyData.IsReceived) {
				TempDataManager.ApologyData.IsReceived = false;

				// Builds one OK-only dialog per queued apology (cancelButton is null). Concat runs
				// them in order, and the coroutine waits until the last one completes.
				IEnumerable<IObservable<bool>> dialogObservables = TempDataManager.ApologyData.Apologies.AsQueue
							.Select(a => new OkCancelDialog.Argument() {
								title = a.title,
								description = a.message,
								cancelButton = null
							}).Select(a => DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>.OpenAsObservable(a, false));

				yield return dialogObservables.Concat().StartAsCoroutine();
			}

			var resumed = false;
			// If TryAndAskResume reports true, the sequence stops here without the announcement or
			// the animations.
			yield return PersistentSingleton<SuccessManager>.I.TryAndAskResume()
				.Do(result => resumed = result)
				.StartAsCoroutine();
			if (resumed) {
				yield break;
			}

			// The announcement scene opens at most once while isDisplayedAnnounement stays set,
			// and only when the skip period has expired. The flag is set before the scene change.
			if (!TempDataManager.MyPageData.isDisplayedAnnounement && Model.Announcement.IsDisplaySkipExpired()) {
				TempDataManager.MyPageData.isDisplayedAnnounement = true;
				AnnouncementScene.ChangeScene(true, true);
				yield break;
			}

			HeaderStarAnimations starAnimation = this.commonHeader.StarCoin.GetComponent<HeaderStarAnimations>();
			// The flag is raised before the animation starts. The completion callback clears it
			// and hides touchPrevent, which stays active meanwhile, and WaitWhile polls the flag
			// so the voice plays only afterwards.
			this.commonHeader.StarCoin.IsGetAfterAnimation = true;

            touchPrevent.SetActive(true);

			starAnimation.StarPieceConvert(transform, delegate () {
				touchPrevent.SetActive(false);
				commonHeader.StarCoin.IsGetAfterAnimation = false;
			});

			yield return new WaitWhile(delegate () {
				return commonHeader.StarCoin.IsGetAfterAnimation;
			});

			this.characterView.PlayVoice();
		}

		public override void SceneBackKeyDelegate() {
			// Returns to the title scene only when the dialog result is true.
			OkCancelDialog.ShowSimpleDialog(Localize.I.Get("Confirm"), Localize.I.Get("ConfirmReturnTitle"))
				.Where(r => r).Subscribe(_ => {
					SceneBase<TitleScene>.ChangeScene(SceneOption.None);
				});
		}

		void Init() {
			// Buttons are wired before the null check, so they work even when the badge setup
			// below is skipped.
			announcementButton.OnOneClick(() => {
				AnnouncementScene.ChangeScene(true, true);
			});
			presentButton.OnOneClick(() => {
				SceneBase<GiftScene>.ChangeScene(SceneOption.None);
			});
			bulletinBoardButton.OnOneClick(() => {
				Application.OpenURL("https://web.lobi.co/game/hachinai");
			});
			shopButton.OnOneClick(() => {
				SceneBase<ShopScene>.ChangeScene(SceneOption.None);
			});
			shopButtonForSale.OnOneClick(() => {
				SceneBase<ShopScene>.ChangeScene(SceneOption.None);
			});
			scoutButton.OnOneClick(() => {
				SceneBase<GachaTopScene, GachaTopScene.Argument>.ChangeScene(null, SceneOption.None);
			});
			characterMenuButton.OnOneClick(() => {
				SceneBase<CharacterMenuScene>.ChangeScene(SceneOption.None);
			});
			storyListButton.OnOneClick(() => {
				SceneBase<StoryListTopScene>.ChangeScene(SceneOption.None);
			});
			gameButton.OnOneClick(() => {
				MatchTopScene.ChangeScene(null);
			});
			bannerButton.OnOneClick(() => {
				DialogBase<MyPageBannerDialog>.Open();
			});

			Model.Mypage mypage = Manager.Player.Mypage.Get.mypage;
			Model.User user = Manager.Player.User.Get.user;
			if (mypage == null || user == null) {
				return;
			}

			Model.MypageIcon iconDatas = mypage.icon;
			scoutNew.gameObject.SetActive(iconDatas.displayGachaNewIcon);

			// Exactly one of the two shop buttons is visible, chosen by the sale flag.
			shopButton.gameObject.SetActive(!iconDatas.displayShopSaleIcon);
			shopButtonForSale.gameObject.SetActive(iconDatas.displayShopSaleIcon);
			shopSale.gameObject.SetActive(iconDatas.displayShopSaleIcon);

			presentCount.gameObject.SetActive(iconDatas.unreceivedGiftCount >= 1);
			presentCount.Count = iconDatas.unreceivedGiftCount;


			// One badge totals all three unread story kinds. For example, 1 + 0 + 2 shows 3, and 0
			// hides the badge.
			int newStoryCnt = iconDatas.unreadMainStories + iconDatas.unreadEventStories + iconDatas.unreadCharacterStories;
			newStoryCount.gameObject.SetActive(newStoryCnt >= 1);
			newStoryCount.Count = newStoryCnt;

			var announcements = mypage.announcements;
			var readData = Model.Announcement.GetAnnouncementReadIdsList();

			// Counts announcement entries missing from the locally stored read list. For example,
			// announcements [1,2,3] with read [2] gives 2.
			int newAnnouncementCnt = announcements.Count(a => !readData.Contains(a));
			announcementCount.gameObject.SetActive(newAnnouncementCnt >= 1);
			// The count is assigned only if the badge is active in the hierarchy, so an inactive
			// parent also skips it.
			if (announcementCount.gameObject.activeInHierarchy) {
				announcementCount.Count = newAnnouncementCnt;
			}

			var config = Minerel.Match.MatchCommon.GetCurrentYouthRankConfig(user);
			fireGameButton.SetActive(Minerel.Match.MatchCommon.IsPromotionOccurring(user, config));


			cinderellaStoryButton.ShowGuide(user);
		}

		IEnumerator Request(List<ApiTask> tasks) {
			// requesting is cleared only by OnSuccess, so the returned wait ends only on a
			// successful response.
			var requesting = true;
			var taskInfo = new NetworkManager.TaskListInfo(tasks);
			taskInfo.CheckAssetUpdate = true;
			taskInfo.OnSuccess += () => requesting = false;

			PersistentSingleton<NetworkManager>.I.Connect(taskInfo);

			return new WaitWhile(() => requesting);
		}
	}
}
