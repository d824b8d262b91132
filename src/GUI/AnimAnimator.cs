/*
 * Drives an Animator-based animation through AnimBase: Play fires the configured trigger, and
 * completion is detected by watching layer 0 leave the idle state and then settle back into it.
 */
using UnityEngine;

namespace Minerel.GUI
{
	public class AnimAnimator : AnimBase
	{
		[SerializeField]
		private string triggerName;

		[SerializeField]
		private string idleStateName;

		private Animator animator_;

		private bool hasLeftIdle_;

		private Animator animator
		{
			get
			{
				if (!this.animator_)
				{
					this.animator_ = GetComponent<Animator>();
				}
				return this.animator_;
			}
		}

		public override void Play(bool isReverse = false)
		{
			base.Play(isReverse);
			// Cleared so a new play cannot count as finished before the animator has moved off
			// idle.
			this.hasLeftIdle_ = false;
			this.animator.SetTrigger(this.triggerName);
		}

		protected override bool IsFinished()
		{
			// The animation counts as finished only after the animator has left idle and settled
			// back into it.
			bool inIdle = this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.idleStateName) && !this.animator.IsInTransition(0);
			if (!inIdle)
			{
				this.hasLeftIdle_ = true;
			}
			return this.hasLeftIdle_ && inIdle;
		}
	}
}
