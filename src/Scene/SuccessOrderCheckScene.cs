/*
 * Shows the order check view inside a running story. Start titles the shared header from the view
 * and switches the view to in-game mode. SceneStart loads the story background, rebuilds the order
 * list, and adds the supporter's captain as an extra row when the session has a supporter.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Model;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.Scene.SuccessPreparation;
using Minerel.Manager;

namespace Minerel.Scene
{
	[SceneManifest("SuccessOrderCheck", IgnoreHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Opaque)]
	public class SuccessOrderCheckScene : SceneBase<SuccessOrderCheckScene, StorySession>
	{
		[SerializeField]
		private RawImage backgroundImage;

		[SerializeField]
		private OrderCheckView orderCheckView;

		[SerializeField]
		private CommonHeader commonHeader;

		private const string BackgroundPathTemplate = "Success/{0:D4}/success_{0:D4}_bg_raw_CP";

		private void Start()
		{
			commonHeader.SetTitle(orderCheckView.TitleName);

			orderCheckView.SetIngameMode(true);
		}

		public override void SceneStart(StorySession session)
		{
			// The path uses the same four-digit imageId template as the result screen.
			if (session.Story != null && backgroundImage)
			{
				var path = string.Format(BackgroundPathTemplate, session.Story.imageId);
				var image = ResourceManager.I.LoadObject<Texture2D>(path);
				backgroundImage.texture = image;
			}

			if (orderCheckView)
			{
				orderCheckView.Show();

				if (session.Supporter != null)
				{
					orderCheckView.SetSupporter(session.Supporter.captainCharacter);
				}
			}
		}
	}
}
