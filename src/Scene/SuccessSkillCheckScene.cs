/*
 * Shows the skill check view over the story background. Start titles the shared header from the
 * view. Because this scene takes no argument, SceneStart loads the background for the story
 * currently selected in SuccessManager and then shows the view.
 */
using Minerel.GUI;
using Minerel.Success;
using Minerel.Scene.SuccessPreparation;
using Minerel.Manager;

namespace Minerel.Scene
{
	using UnityEngine;
	using UnityEngine.UI;

	using Minerel.Model;
	using Minerel.Scene;
	using Dialog;

	[SceneManifest("SuccessSkillCheck", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
	public class SuccessSkillCheckScene : SceneBase<SuccessSkillCheckScene>
	{
		[SerializeField]
		private RawImage backgroundImage;

		[SerializeField]
		private SkillCheckView skillCheckView;

		[SerializeField]
		private CommonHeader commonHeader;

		private const string BackgroundPathTemplate = "Success/{0:D4}/success_{0:D4}_bg_raw_CP";

		private void Start()
		{
			commonHeader.SetTitle(skillCheckView.TitleName);
		}

		public override void SceneStart()
		{
			var story = SuccessManager.I.SelectedStory.Value;
			if (story != null && backgroundImage)
			{
				// imageId is padded to four digits, as in the other story scenes.
				var path = string.Format(BackgroundPathTemplate, story.imageId);
				var image = ResourceManager.I.LoadObject<Texture2D>(path);
				backgroundImage.texture = image;
			}

			if (skillCheckView)
			{
				skillCheckView.Show();
			}
		}
	}
}
