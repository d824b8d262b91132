/*
 * StartTween takes the current colour as the start point. Update then adds frame time and lerps
 * toward the target until duration has passed, when EndTween sets the exact target. GetColor and
 * SetColor check Text, Image, RawImage and Camera in the same order, so they read and write the
 * same component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Charageki
{
	/// <summary>
	/// カラー演出コントローラ: fades the colour of a story object (its Text, Image, RawImage, or a
	/// camera's background) to a target colour over a time, frame by frame.
	/// </summary>
	public class ColorController : MonoBehaviour
	{
		/// <summary>
		/// fromColor is captured once per StartTween, so a new tween starts from whatever colour is
		/// showing at that moment.
		/// </summary>
		Color fromColor;
		Color toColor;
		float duration = 0f;
		float elapsedTime = 0f;
		bool isPlaying = false;

		public bool IsPlaying { get { return isPlaying; } }

		public void StartTween( Color target, float time )
		{
			fromColor = GetColor();
			toColor = target;
			duration = time;
			elapsedTime = 0f;
			isPlaying = true;
			// A duration of zero or less finishes at once, which also avoids the division by zero
			// in Update.
			if ( duration <= 0f ) {
				EndTween( true );
			}
		}

		/// <summary>
		/// 演出を止める. toEnd なら目標の色にする.
		/// </summary>
		public void EndTween( bool toEnd )
		{
			// If the tween has already ended, toEnd does nothing, so the colour is not overwritten
			// later.
			if ( isPlaying && toEnd ) {
				SetColor( toColor );
			}
			isPlaying = false;
		}

		void Update()
		{
			if ( !isPlaying ) {
				return;
			}
			elapsedTime += Time.deltaTime;
			// The final frame snaps to toColor exactly instead of lerping past it.
			if ( elapsedTime >= duration ) {
				EndTween( true );
				return;
			}
			// For example, a duration of 2 with 0.5 elapsed gives t = 0.25.
			SetColor( Color.Lerp( fromColor, toColor, elapsedTime / duration ) );
		}

		// TweenMonitor と同じ順で対象を選ぶ
		Color GetColor()
		{
			Text uiText = GetComponent<Text>();
			if ( uiText != null ) {
				return uiText.color;
			}
			Image uiImage = GetComponent<Image>();
			if ( uiImage != null ) {
				return uiImage.color;
			}
			RawImage rawImage = GetComponent<RawImage>();
			if ( rawImage != null ) {
				return rawImage.color;
			}
			Camera cam = GetComponent<Camera>();
			if ( cam != null ) {
				return cam.backgroundColor;
			}
			// If none of these components exists, white is returned and SetColor changes nothing.
			return Color.white;
		}

		void SetColor( Color color )
		{
			Text uiText = GetComponent<Text>();
			if ( uiText != null ) {
				uiText.color = color;
				return;
			}
			Image uiImage = GetComponent<Image>();
			if ( uiImage != null ) {
				uiImage.color = color;
				return;
			}
			RawImage rawImage = GetComponent<RawImage>();
			if ( rawImage != null ) {
				rawImage.color = color;
				return;
			}
			Camera cam = GetComponent<Camera>();
			if ( cam != null ) {
				cam.backgroundColor = color;
			}
		}
	}
}
