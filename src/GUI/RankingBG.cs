/*
 * Loads a numbered ranking-match background sprite once, on Awake, and applies it as the Image's
 * overrideSprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// RankingMatch背景表示用スクリプト
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class RankingBG : MonoBehaviour
	{
		/// <summary>
		/// {0:D3} zero-pads to three digits, so bgNumber 7 loads ".../rankingmatch_bg_007".
		/// </summary>
		private const string PathTemplate = "Background/Match/RankingMatch/rankingmatch_bg_{0:D3}";

		/// <summary>
		/// 背景画像の番号
		/// </summary>
		[SerializeField]
		int bgNumber;

		Image image;

		void Awake()
		{
			Apply();
		}

		/// <summary>
		/// 背景画像を読み込んで適用する
		/// </summary>
		void Apply()
		{
			// Fetched lazily so that Apply works even when the field was not cached earlier.
			if (image == null)
			{
				image = GetComponent<Image>();
			}

			string path = string.Format(PathTemplate, bgNumber);
			Sprite sprite = PersistentSingleton<Manager.ResourceManager>.I.LoadObject<Sprite>(path, null);
			image.overrideSprite = sprite;
		}
	}
}
