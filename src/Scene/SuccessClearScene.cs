/*
 * Shows the end-of-story result screen for a StorySession. SceneStart picks the clear or game-over
 * panel from the session's result status and starts looping music, and on a clear it loads the
 * story's background texture through ShowStoryImage. Awake first hides the background and both
 * panels, so anything SceneStart does not switch on stays hidden. The next button always goes to
 * SuccessPreparationScene with no argument.
 */
using Minerel.GUI;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.Manager;

namespace Minerel.Scene
{
	using UnityEngine;
	using UnityEngine.UI;

	using Minerel.Scene;
	using Minerel.Model;
	using Dialog;

	[SceneManifest("SuccessClear", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
	[TipsTag("success")]
	public class SuccessClearScene : SceneBase<SuccessClearScene, StorySession>
	{
		[SerializeField]
		private RawImage backgroundImage;

		[SerializeField]
		private GameObject gameclearObject;

		[SerializeField]
		private GameObject gameoverObject;

		[SerializeField]
		private Button nextButton;

		private const string BackgroundPathTemplate = "Success/{0:D4}/success_{0:D4}_bg_raw_CP";

		private void Awake()
		{
			backgroundImage.enabled = false;

			gameclearObject.SetActive(false);
			gameoverObject.SetActive(false);
		}

		private void Start()
		{
			// ページ送り
			nextButton.OnOneClick(() =>
			{
				SceneBase<SuccessPreparationScene, int?>.ChangeScene(default(int?), SceneOption.None);
			});
		}

		public override void SceneBackKeyDelegate()
		{
			// 戻り禁止
		}

		public override void SceneStart(StorySession session)
		{
			// A null session leaves every panel hidden and plays no music.
			if (session == null)
				return;

			switch (session.ResultStatus)
			{
				case StoryResultStatus.Clear:
					gameclearObject.SetActive(true);
					ShowStoryImage(session.Story);
					AudioManager.I.PlayBgm("bgm_002", true, false);
					break;
				case StoryResultStatus.Unfinished:
				case StoryResultStatus.Gameover:
					gameoverObject.SetActive(true);
					AudioManager.I.PlayBgm("bgm_014", true, false);
					break;
			}
		}

		private void ShowStoryImage(SuccessStory story)
		{
			if (backgroundImage == null || story == null)
				return;

			// The template pads imageId to four digits, so imageId 7 gives
			// "Success/0007/success_0007_bg_raw_CP".
			var path = string.Format(BackgroundPathTemplate, story.imageId);
			var image = ResourceManager.I.LoadObject<Texture2D>(path);
			backgroundImage.enabled = true;
			backgroundImage.texture = image;
		}
	}
}
