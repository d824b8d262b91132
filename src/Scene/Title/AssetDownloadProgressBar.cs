/*
 * Drives a download progress display from values that callers push in. CurrentValue and MaxValue
 * are turned into a fraction clamped to 0..1, which sizes the gauge and fills the image.
 * CurrentDownloadedSizeValue and TotalFileSizeValue feed the size text. Start reads two localized
 * format strings, then sets up three per-frame watchers that redraw only when the watched value
 * changes, so callers just assign properties.
 */
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.Title
{
	public class AssetDownloadProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Image gaugeImage;
		[SerializeField]
		private Image cinderellaImage;
		[SerializeField]
		private Text percentText;
		[SerializeField]
		private Text downloadSizeText;

		[SerializeField]
		private float gaugeImageWidth = 611f;
		[SerializeField]
		private float gaugeMinWidth = 16f;

		[SerializeField]
		private float currentNormalizedValue;
		[SerializeField]
		private int currentValue;
		[SerializeField]
		private int maxValue;
		[SerializeField]
		private int totalFizeSizeValue;
		[SerializeField]
		private int currentDownloadedSizeValue;

		private String percentFormat;
		private String fileSizeFormat;

		public float CurrentNormalizedValue
		{
			get { return currentNormalizedValue; }
		}

		public int CurrentValue
		{
			get { return currentValue; }
			set
			{
				this.currentValue = value;
				// The fraction is current divided by max, clamped: 30 of 120 gives 0.25, and 150
				// of 120 gives 1.
				this.currentNormalizedValue = Mathf.Clamp01((float)this.currentValue / this.maxValue);
			}
		}

		public int MaxValue
		{
			get { return this.maxValue; }
			set
			{
				this.maxValue = value;
				// A zero maximum becomes 1 so the division keeps a finite result; after Reset, 0
				// of 1 gives 0.
				if (this.maxValue == 0) { this.maxValue = 1; };
				this.currentNormalizedValue = Mathf.Clamp01((float)this.currentValue / this.maxValue);
			}
		}

		public int TotalFileSizeValue
		{
			get { return this.totalFizeSizeValue; }
			set { this.totalFizeSizeValue = value; }
		}

		public int CurrentDownloadedSizeValue
		{
			get { return this.currentDownloadedSizeValue; }
			set { this.currentDownloadedSizeValue = value; }
		}

		void Start()
		{
			percentFormat = NonMonoSingleton<Minerel.GUI.Localize>.I.Get("TitleAssetDownloadingPercent");
			fileSizeFormat = NonMonoSingleton<Minerel.GUI.Localize>.I.Get("TitleAssetDownloadingFileSize");

			this.UpdateAsObservable()
				.Select(_ => this.currentNormalizedValue)
				.DistinctUntilChanged()
				.Subscribe(_ =>
				{
					var size = gaugeImage.rectTransform.sizeDelta;
					// The width scales with the fraction, e.g. 0.01 × 611 = 6.11. Any nonzero
					// width under gaugeMinWidth is raised to it (6.11 becomes 16), while exactly
					// zero stays empty.
					size.x = Mathf.Lerp(0, gaugeImageWidth, CurrentNormalizedValue);
					if (size.x < gaugeMinWidth && size.x != 0)
					{
						size.x = gaugeMinWidth;
					}
					gaugeImage.rectTransform.sizeDelta = size;
					cinderellaImage.fillAmount = Mathf.Lerp(0, 1f, CurrentNormalizedValue);
				});

			this.UpdateAsObservable()
				.Select(_ => this.currentNormalizedValue)
				.DistinctUntilChanged()
				.Subscribe(_ =>
				{
					if (percentText != null)
					{
						// Flooring means 0.999 shows as 99, so 100 appears only at a full
						// fraction.
						percentText.text = String.Format(percentFormat, Mathf.FloorToInt(CurrentNormalizedValue * 100));
					}
				});

			// This text redraws only when the downloaded size changes, so changing only the total
			// does not refresh it.
			this.UpdateAsObservable()
				.Select(_ => this.currentDownloadedSizeValue)
				.DistinctUntilChanged()
				.Subscribe(_ =>
				{
					if (downloadSizeText != null)
					{
						// The downloaded and total sizes are passed as the first and second format
						// arguments.
						downloadSizeText.text = String.Format(fileSizeFormat,
							CurrentDownloadedSizeValue,
							TotalFileSizeValue);
					}
				});
		}

		public void Reset()
		{
			// CurrentValue is zeroed before MaxValue so that the MaxValue setter recomputes the
			// fraction as 0.
			CurrentValue = 0;
			MaxValue = 0;
			TotalFileSizeValue = 0;
			currentDownloadedSizeValue = 0;
		}
	}
}
