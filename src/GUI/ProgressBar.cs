/*
 * Draws currentValue out of maxValue on a bar image, measured against the defaultSize rect. It
 * uses the image's fill amount or resizes the image's rect along one axis. Start watches
 * defaultSize each frame and redraws only when its size changes, while the setters redraw at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

namespace Minerel.GUI {
	public class ProgressBar : MonoBehaviour {

		private enum Direction {
			Horizonal,
			Vertical
		}

		[SerializeField]
		private RectTransform defaultSize;
		[SerializeField]
		private Image barTexture;
		[SerializeField]
		private int maxValue;
		[SerializeField]
		private int currentValue;
		[SerializeField]
		private Direction direction;

		private RectTransform rectTransform;

		/// <summary>
		/// Caches the bar image's RectTransform on first use.
		/// </summary>
		private RectTransform RectTransform {
			get {
				if (rectTransform == null) {
					rectTransform = barTexture.GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}

		public bool Max {
			get {
				return currentValue >= maxValue;
			}
		}

		public void Start()
		{
			// Screenのサイズが毎回変わるので取得するようにしておく
			this.UpdateAsObservable()
				.Select( _ =>
				{
					return defaultSize.rect.size;
				} )
				.DistinctUntilChanged() // 変更があった場合だけする
				.Subscribe( _ =>
				{
					UpdateProgressBar();
				} );
		}

		public void SetMaxValue(int value) {
			maxValue = value;
			this.UpdateProgressBar();
		}

		public void SetCurrentValue(int value) {
			currentValue = value;
			this.UpdateProgressBar();
		}

		public void UpdateProgressBar() {
			if (defaultSize == null || barTexture == null) {
				return;
			}

			var rate = (float)currentValue / (float)maxValue;

			// A Filled image keeps the full reference size and shows the ratio through fillAmount,
			// filling from origin 0.
			if (barTexture.type == Image.Type.Filled) {
				RectTransform.sizeDelta = defaultSize.rect.size;
				barTexture.fillMethod = direction == Direction.Horizonal ? Image.FillMethod.Horizontal : Image.FillMethod.Vertical;
				barTexture.fillOrigin = 0;
				barTexture.fillAmount = rate;
			} else {
				Vector2 size;
				// Above 100% the bar is capped at the reference size. Otherwise one axis is
				// scaled, so 30 of 120 on a 400-wide reference gives width 100.
				if (rate > 1) {
					size = defaultSize.rect.size;
				} else {
					var defaultWidth = defaultSize.rect.size.x;
					var defaultHeight = defaultSize.rect.size.y;
					size = direction == Direction.Horizonal
						? new Vector2(defaultWidth * rate, defaultHeight)
						: new Vector2(defaultWidth, defaultHeight * rate);
				}

				RectTransform.sizeDelta = size;
			}
		}

		public Image GetBarTexture() {
			return barTexture;
		}

		public void SetBarTexture(Sprite sprite) {
			if (barTexture != null) {
				barTexture.sprite = sprite;
			}
		}

		public int GetCurrentValue() {
			return currentValue;
		}

		public int GetMaxValue() {
			return maxValue;
		}

		public IEnumerator UpdateGauge(float gaugeDiameter, int targetValue)
		{
			int currentIntimacy = GetCurrentValue();
			// Counts one per frame toward targetValue times gaugeDiameter, up or down. Starting
			// from 10 with target 20 and diameter 1.5, it reaches 30 after 20 frames.
			while (currentIntimacy < targetValue * gaugeDiameter) {
				currentIntimacy += 1;
				SetCurrentValue (currentIntimacy);
				yield return null;
			}
			while (currentIntimacy > targetValue * gaugeDiameter) {
				currentIntimacy -= 1;
				SetCurrentValue (currentIntimacy);
				yield return null;
			}
		}
	}
}
