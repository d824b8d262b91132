using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Charageki {
	/// <summary>
	/// @command MessageWindow
	/// @brief 左上にキャラクターのフェイス、名前の書かれたメッセージウィンドウを表示します。
	/// @par Format:
	/// |&nbsp;@MessageWindow&nbsp;| Face=<span Color="Red">*1</span>&nbsp;| Name=<span Color="CadetBlue">*2|</span>&nbsp;| Window=<span Color="LimeGreen">*3</span>&nbsp;|
	/// 
	/// @paramsb <Color=Red>引数1</Color>
	/// 表示するキャラクターフェイスサムネイルのキャラクターID[001-039]
	/// 
	/// @paramsb <Color=Teal>引数2</Color>
	/// 表示するキャラクター名
	/// 
	/// @paramsb <Color=LimeGreen>引数3</Color>
	/// 使用するメッセージウィンドウ背景画像の番号[グラデーション: 01-02/ 火: 03/ 雷: 04/ 風: 05/ 光: 06/ 闇: 07]
	/// 
	/// @note
	/// 一度 @MessageWindow を使用してウィンドウを表示している場合はパラメータをすべて省略すると、非表示にできます。
	/// @note
	/// 登録しているキャラクター数が多く、<Color=Red>引数1</Color>の[001-100]をすべて登録するとメモリを多く使用してしまう為、登録しているキャラクターのみ使用可能です。
	/// @see TextRead.cs
	/// </summary>
	public class MessageWindow : MonoBehaviour {

		[SerializeField]
		private Image		imageFace;
		[SerializeField]
		private Image		imageWindow;
		[SerializeField]
		private Text		textName;

		/// 使用するリソースへのパス
		public const string FormatImageThumbnail = "Episode/CharacterThumbnail/CharacterThumbnail_{0:D3}";
		/// <summary>
		/// Window ids are padded to two digits, so id 3 gives "messagewindow03".
		/// </summary>
		public const string FormatImageWindow = "Episode/MessageWindow/messagewindow{0:D2}";

		public void SetFaceImage(int thumbnailId) {
			// Zero hides the face instead of loading a thumbnail.
			if (thumbnailId == 0) {
				imageFace.gameObject.SetActive(false);
			} else {
				imageFace.gameObject.SetActive(true);
				// For example, id 7 appends "Episode/CharacterThumbnail/CharacterThumbnail_007" to
				// the base path; ids above 999 give four digits.
				string path = CharagekiManager.GetResourceBasePath() + string.Format(FormatImageThumbnail, thumbnailId);
				imageFace.sprite = ResourceManager.I.LoadObject<Sprite> (path);
			}
		}

		/// <summary>
		/// Every id, zero included, loads a sprite; there is no hide case here.
		/// </summary>
		public void SetWindowImage (int windowId) {
			string path = CharagekiManager.GetResourceBasePath() + string.Format(FormatImageWindow, windowId);
			imageWindow.sprite = ResourceManager.I.LoadObject<Sprite> (path);
		}

		public void SetSpeakerText(string speaker) {
			textName.text = speaker;
		}
	}
}
