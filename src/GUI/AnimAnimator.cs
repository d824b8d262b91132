using UnityEngine;

namespace Minerel.GUI
{
	/// <summary>
	/// Fires an Animator trigger and treats the animation as finished once layer 0 is back in the
	/// idle state.
	/// </summary>
	public class AnimAnimator : AnimBase
	{
		[SerializeField]
		private string triggerName;

		[SerializeField]
		private string idleStateName;

		private Animator animator_;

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
			this.animator.SetTrigger(this.triggerName);
		}

		protected override bool IsFinished()
		{
			// If the animator is still in idle on the frame the trigger is set, the animation can
			// count as finished at once.
			return this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.idleStateName);
		}
	}
}
