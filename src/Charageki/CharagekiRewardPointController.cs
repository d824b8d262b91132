/*
 * Shows one stat's point change: the current value, then an up or down animation with the clamped
 * result, then an arrow or a greyed-out look. Prepare must come first; it picks the status from
 * the reward's sign, fills in all texts and enables Fire. Fire plays the matching animation and
 * switches the number from current to result after IntervalFromAnimationToPointChange seconds. It
 * leaves the finish callback and ShowAfterFinished to the animation's event component, but runs
 * them straight away for a zero change. SkipToLastFrame jumps to the final display and stops any
 * later Fire.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Charageki
{
	public class CharagekiRewardPointController : MonoBehaviour
	{
		const int PointMinimum = 0;

		const int PointMaximum = 99999;

		enum PointStatus
		{
			Normal,
			Up,
			Down,
		}

		enum StateForSkipping
		{
			NotReady,
			Enable,
			Finished,
		}

		/// <summary>
		/// アニメーション発火から数値変更までのインターバル．
		/// </summary>
		const float IntervalFromAnimationToPointChange = 0.25f;

		[SerializeField] GameObject objectPoint = null;
		[SerializeField] Text textNormal = null;
		[SerializeField] Text textUp = null;
		[SerializeField] Text textDown = null;
		[SerializeField] GameObject objectAnimationUp = null;
		[SerializeField] Text[] textAnimationsUp = null;
		[SerializeField] GameObject objectAnimationDown = null;
		[SerializeField] Text[] textAnimationsDown = null;
		[SerializeField] CharagekiRewardPointEvent eventComponentUp = null;
		[SerializeField] CharagekiRewardPointEvent eventComponentDown = null;

		[SerializeField] private Image imagePointBase;
		[SerializeField] private Image imagePointIcon;
		[SerializeField] private Image imageArrowUp;
		[SerializeField] private Image imageArrowDown;

		PointStatus status = PointStatus.Normal;

		int resultPoint = 0;

		/// <summary>
		/// NotReady until Prepare, Enable after it, Finished after a skip; Fire runs only in
		/// Enable.
		/// </summary>
		StateForSkipping stateForSkipping = StateForSkipping.NotReady;

		public void Prepare(int currentPoint, int rewardPoint)
		{
			objectPoint.SetActive(true);
			if (rewardPoint < 0)
			{
				status = PointStatus.Down;
			}
			else if (rewardPoint > 0)
			{
				status = PointStatus.Up;
			}
			else
			{
				status = PointStatus.Normal;
			}
			// The current value shows first even when the status is Up or Down; Fire or a skip
			// later switches to the result.
			ToggleBasicPoint(PointStatus.Normal);
			SetResultPoint(currentPoint, rewardPoint);
			SetAmount(currentPoint, rewardPoint);
			stateForSkipping = StateForSkipping.Enable;
		}

		public void Fire(Action onFinish = null)
		{
			if (stateForSkipping != StateForSkipping.Enable)
			{
				return;
			}
			switch (status)
			{
				case PointStatus.Up:
					eventComponentUp.OnFinish += onFinish;
					eventComponentUp.OnFinish += ShowAfterFinished;
					objectAnimationUp.SetActive(true);

					// The lambda reads status when the timer fires, not when it is scheduled.
					UniRx.Observable.Timer(TimeSpan.FromSeconds(IntervalFromAnimationToPointChange)).Subscribe(_ => ToggleBasicPoint(status)).AddTo(this);
					break;
				case PointStatus.Down:
					eventComponentDown.OnFinish += onFinish;
					eventComponentDown.OnFinish += ShowAfterFinished;
					objectAnimationDown.SetActive(true);

					UniRx.Observable.Timer(TimeSpan.FromSeconds(IntervalFromAnimationToPointChange)).Subscribe(_ => ToggleBasicPoint(status)).AddTo(this);
					break;
				default:
					// With no callback, a zero change also skips ShowAfterFinished, so the arrows
					// and grey tint stay as they were.
					if (onFinish != null)
					{
						onFinish();
						onFinish = null;
						ShowAfterFinished();
					}
					break;
			}
		}

		void ToggleBasicPoint(PointStatus value)
		{
			switch (value)
			{
				case PointStatus.Up:
					textNormal.gameObject.SetActive(false);
					textUp.gameObject.SetActive(true);
					textDown.gameObject.SetActive(false);
					break;
				case PointStatus.Down:
					textNormal.gameObject.SetActive(false);
					textUp.gameObject.SetActive(false);
					textDown.gameObject.SetActive(true);
					break;
				default:
					textNormal.gameObject.SetActive(true);
					textUp.gameObject.SetActive(false);
					textDown.gameObject.SetActive(false);
					break;
			}
		}

		void SetResultPoint(int currentPoint, int rewardPoint)
		{
			// The result is clamped to 0..99999: 99990 + 20 gives 99999, and 5 - 8 gives 0.
			resultPoint = currentPoint + rewardPoint;
			resultPoint = Math.Min(resultPoint, PointMaximum);
			resultPoint = Math.Max(resultPoint, PointMinimum);
		}

		void SetAmount(int currentValue, int rewardValue)
		{
			textNormal.text = currentValue.ToString();
			textUp.text = resultPoint.ToString();
			textDown.text = resultPoint.ToString();
			foreach (Text text in textAnimationsUp)
			{
				// Up texts get a plus sign; down texts use the raw value, which already carries
				// its minus, so 30 shows "+30" and -30 shows "-30".
				text.text = "+" + rewardValue.ToString();
			}
			foreach (Text downText in textAnimationsDown)
			{
				downText.text = rewardValue.ToString();
			}
		}

		public void Hide()
		{
			objectPoint.SetActive(false);
		}

		public void SkipToLastFrame()
		{
			if (stateForSkipping == StateForSkipping.NotReady)
			{
				return;
			}
			// Unlike Fire, this invokes no finish callback, and it can run again after Finished.
			ToggleBasicPoint(status);
			objectAnimationUp.SetActive(false);
			objectAnimationDown.SetActive(false);
			stateForSkipping = StateForSkipping.Finished;

			ShowAfterFinished();
		}

		public void ShowAfterFinished()
		{
			switch (status)
			{
				case PointStatus.Up:
					if (imageArrowUp != null)
					{
						imageArrowUp.gameObject.SetActive(true);
					}
					if (imageArrowDown != null)
					{
						imageArrowDown.gameObject.SetActive(false);
					}
					break;
				case PointStatus.Down:
					if (imageArrowUp != null)
					{
						imageArrowUp.gameObject.SetActive(false);
					}
					if (imageArrowDown != null)
					{
						imageArrowDown.gameObject.SetActive(true);
					}
					break;
				default:
					if (imagePointBase != null)
					{
						// A zero change tints the base and icon to RGB 0.66 at full alpha and
						// hides both arrows; images that are not assigned are skipped.
						imagePointBase.color = new Color(0.66f, 0.66f, 0.66f, 1f);
					}
					if (imagePointIcon != null)
					{
						imagePointIcon.color = new Color(0.66f, 0.66f, 0.66f, 1f);
					}
					if (imageArrowUp != null)
					{
						imageArrowUp.gameObject.SetActive(false);
					}
					if (imageArrowDown != null)
					{
						imageArrowDown.gameObject.SetActive(false);
					}
					break;
			}
		}
	}
}
