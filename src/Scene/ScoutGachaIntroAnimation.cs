/*
 * Lets the gacha sequence push the intro animator onward by firing its ToStep trigger.
 */
using UnityEngine;

namespace Minerel.Scene
{
	public class ScoutGachaIntroAnimation : MonoBehaviour
	{
		[SerializeField]
		private Animator introAnimatior;

		public void ToStepForce()
		{
			this.introAnimatior.SetTrigger("ToStep");
		}
	}
}
