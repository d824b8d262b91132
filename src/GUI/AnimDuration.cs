/*
 * Time-based animation: Update moves CurrentTime forward or back by frame time, clamped to
 * 0..animDuration, and passes the eased fraction to the UpdateAnimation(float) override before
 * AnimBase checks completion. Play keeps CurrentTime, so a reverse play starts from wherever the
 * forward one reached.
 */
using UnityEngine;

namespace Minerel.GUI
{
	public abstract class AnimDuration : AnimBase
	{
		public enum EaseType
		{
			EaseIn,
			EaseOut
		}

		[SerializeField]
		private float animDuration;

		[SerializeField]
		private AnimDuration.EaseType easeType;

		[SerializeField]
		private float animEase = 1f;

		public float CurrentTime
		{
			get;
			private set;
		}

		private void Start()
		{
			// Applies the pose for the current time before any play has started.
			this.UpdateAnimation();
		}

		protected override void Update()
		{
			switch (base.Status)
			{
			case AnimBase.PlayingStatus.PlayingForward:
				this.CurrentTime = Mathf.Min(this.CurrentTime + Time.deltaTime, this.animDuration);
				this.UpdateAnimation();
				break;
			case AnimBase.PlayingStatus.PlayingReverse:
				this.CurrentTime = Mathf.Max(this.CurrentTime - Time.deltaTime, 0f);
				this.UpdateAnimation();
				break;
			}
			base.Update();
		}

		public override void Play(bool isReverse = false)
		{
			base.Play(isReverse);
			this.UpdateAnimation();
		}

		protected override bool IsFinished()
		{
			switch (base.Status)
			{
			case AnimBase.PlayingStatus.PlayingForward:
				return this.CurrentTime >= this.animDuration;
			case AnimBase.PlayingStatus.PlayingReverse:
				return this.CurrentTime <= 0f;
			default:
				return true;
			}
		}

		protected void UpdateAnimation()
		{
			float easedTime = AnimDuration.TweenEase(this.CurrentTime, this.animDuration, this.animEase, this.easeType);
			this.UpdateAnimation(easedTime);
		}

		protected virtual void UpdateAnimation(float easedTime)
		{
		}

		protected static float TweenEase(float fTimeNow, float fTimeDuration, float fEase, AnimDuration.EaseType eType)
		{
			// A zero or negative duration jumps straight to the end value 1.
			if (fTimeDuration <= 0f)
			{
				return 1f;
			}
			// The exponent is at least 1; e.g. duration 2, time 1, ease 2 gives 0.25 for EaseIn
			// and 0.75 for EaseOut.
			float exponent = Mathf.Max(1f, fEase);
			float clampedTime = Mathf.Min(fTimeNow, fTimeDuration);
			if (eType == AnimDuration.EaseType.EaseIn)
			{
				return Mathf.Pow(clampedTime / fTimeDuration, exponent);
			}
			return 1f - Mathf.Pow(1f - clampedTime / fTimeDuration, exponent);
		}
	}
}
