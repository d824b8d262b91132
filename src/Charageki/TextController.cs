using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;

namespace Minerel.Charageki
{
	/// <summary>
	/// Typewriter of a story text: shows the prepared text one character at a time, at the message
	/// speed of the settings (seconds per character). A tap while it types shows the rest at once
	/// and is used up, so a second tap is needed to go on.
	/// </summary>
	public class TextController : MonoBehaviour
	{
		public Text uiText = null;

		string originalText = string.Empty;
		int displayedLength = 0;
		float elapsedTime = 0f;

		public bool IsCompleteDisplayText { get { return displayedLength >= originalText.Length; } }

		/// <summary>
		/// タップで全文表示した直後のフレームだけ true.
		/// </summary>
		public bool IsSkiping { get; private set; }

		public void Prepare( string text )
		{
			originalText = ( text != null ) ? text : string.Empty;
			displayedLength = 0;
			elapsedTime = 0f;
			IsSkiping = false;
			if ( uiText != null ) {
				uiText.text = string.Empty;
			}
		}

		public string GetOriginalText()
		{
			return originalText;
		}

		void Update()
		{
			if ( IsSkiping ) {
				IsSkiping = false;
				return;
			}
			if ( IsCompleteDisplayText ) {
				return;
			}

			if ( CharagekiManager.I != null && CharagekiManager.I.OnOneClick ) {
				// タップは全文表示に使い、スクリプトは進めない
				CharagekiManager.I.OnOneClick = false;
				IsSkiping = true;
				displayedLength = originalText.Length;
			} else {
				elapsedTime += Time.deltaTime;
				float secondsPerChar = SettingManager.MessageSpeedValue;
				int length = ( secondsPerChar > 0f ) ? Mathf.FloorToInt( elapsedTime / secondsPerChar ) : originalText.Length;
				displayedLength = Mathf.Min( length, originalText.Length );
			}

			if ( uiText != null ) {
				uiText.text = originalText.Substring( 0, displayedLength );
			}
		}
	}
}
