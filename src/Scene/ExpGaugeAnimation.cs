/*
 * Animates an experience gauge on a 0–100 scale across any number of level-ups. ExpStartEnds turns
 * the before and after characters into segments: a first partial segment, one full segment for
 * each level in between, and a final partial fill. Play chains one tween per segment into a
 * DOTween sequence, with a pause before each tween. It reports each finished segment through
 * onGaugeComplete and the end of the whole run through onComplete. Complete jumps the stored
 * sequence to its end.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
	public class ExpGaugeAnimation : MonoBehaviour
	{
		public static readonly int GaugeMax = 100;

		[SerializeField] private ProgressBar expBar = null;

		[SerializeField] private float interval = 0.2f;

		private Sequence sequence;

		public void Play(Character before, Character after, Action<int, int, bool> onGaugeComplete, Action onComplete)
		{
			var seq = DOTween.Sequence();

			var expStartEnds = ExpStartEnds(before, after);
			expStartEnds.ForEach(a => {
				float start = a.start;
				var end = a.end;
				// Tweens from start to end over one second with snapping, so the bar only receives
				// whole values.
				var tweener = DOTween.To(() => start, x => expBar.SetCurrentValue((int) x), end, 1f)
					.SetOptions(true)
					.OnComplete(() => onGaugeComplete((int) start , end, seq.IsComplete()));
				seq.AppendInterval(interval).Append(tweener);
			});
			seq.OnComplete(() => onComplete());

			sequence = seq;
		}

		public void Complete()
		{
			// Calling Complete before Play does nothing.
			if(sequence == null)
			{
				return;
			}
			sequence.Complete();
		}

		public void SetCurrentValue(int value)
		{
			expBar.SetCurrentValue(value);
		}

		private List<StartEnd> ExpStartEnds(Character before, Character after)
		{
			var expStartEnds = new List<StartEnd>();

			// A character already at max level gets no segments, so only onComplete runs.
			if(before.IsMaxLevel())
			{
				return expStartEnds;
			}

			var gaugeBranchingCount = after.level - before.level;

			var gaugeMax = GaugeMax;
			if(!after.IsMaxLevel()) {
				var afterNextLevelThreshold = after.GetTotalExpLevelAt(after.level);
				var afterNextLevelExp = after.GetTotalExpLevelAt(after.level + 1);
				// Fill percentage inside the after level, using integer division. For example,
				// thresholds 1000 and 1500 with exp 1200 give 200*100/500 = 40.
				gaugeMax = (after.exp - afterNextLevelThreshold) * GaugeMax / (afterNextLevelExp - afterNextLevelThreshold) ;
			}

			// With no level gained, the first segment stops at the after fill; otherwise it fills
			// to 100.
			var gaugeMaxAfter = gaugeBranchingCount <= 0 ? gaugeMax : GaugeMax;

			var beforeThreshold = after.GetTotalExpLevelAt(before.level);
			// Starting fill of the before level. For example, threshold 1000, next 1500 and exp
			// 1100 give 100*100/500 = 20.
			var start = (before.exp - beforeThreshold) * GaugeMax / ( before.GetNextLevelExp() - beforeThreshold);

			expStartEnds.Add(new StartEnd{ start = start, end = gaugeMaxAfter });


			if(gaugeBranchingCount < 1)
			{
				return expStartEnds;
			}

			// Each level crossed in between fills fully from 0. A 3-level gain gives the first
			// segment, 2 full segments and a final partial one, which is 4 in all; if the after
			// level is max, the final segment is left out.
			expStartEnds.AddRange(Enumerable.Range(0, gaugeBranchingCount - 1).Select(_ => new StartEnd{ start = 0 , end = GaugeMax }));

			if(!after.IsMaxLevel())
			{
				expStartEnds.Add(new StartEnd{ start = 0 , end = gaugeMax });			
			}

			return expStartEnds;
		}

		private struct StartEnd
		{
			public int start;
			public int end;
		}
	}
}
