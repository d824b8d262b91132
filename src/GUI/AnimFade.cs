/*
 * Fades through the CanvasGroup, fetched on first use: alpha follows the eased value and raycasts
 * are blocked only while alpha is above zero.
 */
using UnityEngine;

namespace Minerel.GUI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class AnimFade : AnimDuration
	{
	    private CanvasGroup canvasGroup;

		protected override void UpdateAnimation(float easedTime)
		{
            if (canvasGroup == null)
			{
			    canvasGroup = GetComponent<CanvasGroup>();
			}
			canvasGroup.alpha = easedTime;
			canvasGroup.blocksRaycasts = (easedTime > 0f);
		}
	}
}
