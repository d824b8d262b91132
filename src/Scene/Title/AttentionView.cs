/*
 * Shows a fully opaque overlay that blocks input. Once fadeDelay seconds have passed, a click on
 * the screen button fades the CanvasGroup out over fadeTime and then deactivates the object.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Minerel.Scene.Title
{
	[RequireComponent(typeof(CanvasGroup))]
	public class AttentionView : MonoBehaviour
	{
		[SerializeField]
		private Button screenButton;

		[SerializeField]
		private float fadeTime = 2f;

		[SerializeField]
		private float fadeDelay = 3f;

		public void Show()
		{
			CanvasGroup fadeGroup = this.GetComponent<CanvasGroup>();
			fadeGroup.alpha = 1f;
			fadeGroup.blocksRaycasts = true;

			// Clicks before the delay are ignored, because the button stream is subscribed only
			// when the timer fires.
			Observable.Timer(System.TimeSpan.FromSeconds(fadeDelay))
				.SelectMany(_ => screenButton.OnClickAsObservable())
				.Subscribe(_ =>
				{
					fadeGroup.DOFade(0f, fadeTime)
						.OnComplete(() =>
						{
							this.gameObject.SetActive(false);
						});
				});
		}
	}
}
