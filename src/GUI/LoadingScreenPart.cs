/*
 * A piece of the loading screen that turns itself on or off for each ScreenType according to its
 * serialized flags, as driven by LoadingScreen.
 */
using UnityEngine;

namespace Minerel.GUI
{
	/// <summary>
	/// ローディング画面パーツ
	/// </summary>
	public class LoadingScreenPart : MonoBehaviour
	{
		[SerializeField] private bool transparent;
		[SerializeField] private bool opaque;
		[SerializeField] private bool opaqueWithTips;
		[SerializeField] private bool onDemandDownload;
		[SerializeField] private bool assetDownload;
		[SerializeField] private bool tutorialWhite;

		private void Start()
		{
			//スクリプトでもレイヤーの設定が出来るようにする。
			Transform[] children = GetComponentsInChildren<Transform>();
			// Only active children are returned here, so descendants inactive at Start keep their
			// own layer.
			foreach (var child in children)
			{
				child.gameObject.layer = gameObject.layer;
			}
		}

        /// <summary>
		/// 指定した構成タイプのコンポーネントシーケンスを表示する。
		/// </summary>
		public void SetActiveByScreenType(LoadingScreen.ScreenType screenType)
		{
			var active = false;
			switch (screenType)
			{
				case LoadingScreen.ScreenType.Transparent:
					active = this.transparent;
					break;
				case LoadingScreen.ScreenType.Opaque:
					active = this.opaque;
					break;
				case LoadingScreen.ScreenType.OpaqueWithTips:
					active = this.opaqueWithTips;
					break;
				case LoadingScreen.ScreenType.OnDemandDownload:
					active = this.onDemandDownload;
					break;
				case LoadingScreen.ScreenType.AssetDownload:
					active = this.assetDownload;
					break;
				case LoadingScreen.ScreenType.TutorialWhite:
					active = this.tutorialWhite;
					break;
			}
			// ScreenType.None, and any value without a case, leaves active false and hides the
			// part.
			this.gameObject.SetActive(active);
		}
    }
}
