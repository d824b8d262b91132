/*
 * Animates a progress bar from a previous value up to a current value in equal steps, one step per
 * frame. Fire checks its inputs and computes the step size. It then subscribes to the per-frame
 * Update stream, and each frame writes the running value to the bar before adding the step. Once
 * the running value reaches or passes the target, the bar snaps to the target and the flag stops
 * further frames. Fire returns false whenever no animation starts, so the caller can set the bar
 * itself.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match
{
    public class MatchTopYellGuage : MonoBehaviour
    {
        private const float AnimationFrames = 45;

		[SerializeField] private ProgressBar progressBar;

		private int previous;
		private int current;
		private int increasingValue;

		private bool isAnimating;

        public bool Fire(int previousValue, int currentValue)
		{
			if (progressBar == null)
            {
				Debug.LogError("[MatchTopYellGuage.Fire] progressBaris null.");
				return false;
            }
			if (Validate(previousValue,currentValue) == false)
            {
				return false;
            }
			previous = previousValue;
			current = currentValue;

			// The step is truncated to an int. For example, 0 to 90 gives 2 per frame, while 0 to
			// 44 gives 0, so short gaps return false without animating.
			increasingValue = (int)((currentValue - previousValue) / AnimationFrames );
			if (increasingValue <= 0)
            {
				return false;
            }

            isAnimating = true;
			this.UpdateAsObservable()
				.Where(_ => isAnimating)
				.Subscribe(_ =>
			{
				// The overshoot from the last step is discarded here by writing the exact target,
				// so the bar never shows more than current.
				if (previous >= current)
                {
					previous = current;
					progressBar.SetCurrentValue(current);
					OnCompleted();
					isAnimating = false;
					return;

                }
				progressBar.SetCurrentValue(previous);

				previous += increasingValue;
			});
			return true;
		}
		private bool Validate(int previousValue, int currentValue)
        {
			if (currentValue == 0)
            {
				return false;
            }
			if(previousValue >= currentValue)
            {
				return false;
            }
			return true;
		}
		private void OnCompleted()
        {
        }
	}
};
