/*
 * Fades the CanvasGroup on the same GameObject between fully transparent and opaque. StartFade
 * chooses the direction, resets alpha to the opposite end and arms the fade. Update then moves
 * alpha by a fixed amount each frame until it reaches 0 or 1.
 */
using UnityEngine;
namespace Minerel.Charageki
{
	public class CanvasGroupController : MonoBehaviour
	{
		void Update()
		{
			if (start == true && group != null)
			{
				// Alpha is applied before stepping; the final clamped value is applied when start
				// is cleared.
				group.alpha = alpha;
				if (inout == true)
				{
					// The step is per frame, not per second, so at the default 0.04 a fade-in
					// takes about 25 frames.
					alpha += alphaRatio;
					if (alpha >= alphaMax)
					{
						alpha = alphaMax;
						group.alpha = alpha;
						start = false;
					}
				}
				else
				{
					alpha -= alphaRatio;
					if (alpha <= alphaMin)
					{
						alpha = alphaMin;
						group.alpha = alpha;
						start = false;
					}
				}
			}
		}

		public void StartFade(bool inoutValue, float ratio)
		{
			inout = inoutValue;
			if (inout == true)
			{
				alpha = alphaMin;
			}
			else
			{
				alpha = alphaMax;
			}
			alphaRatio = ratio;
			group = GetComponent<CanvasGroup>();
			if (group != null)
			{
				start = true;
			}
		}

		const float alphaMin = 0f;
		const float alphaMax = 1.0f;
		bool start = false;
		bool inout = true;
		float alpha = 0f;
		float alphaRatio = 0.04f;
		CanvasGroup group = null;
	}
}
