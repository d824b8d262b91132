/*
 * Moves the object from moveFrom to moveTo along the eased fraction, writing anchoredPosition3D
 * when a RectTransform exists and the plain local position otherwise.
 */
using UnityEngine;

namespace Minerel.GUI
{
	public class AnimMovement : AnimDuration
	{
		private RectTransform _rectTransform;

		private bool rectTransformSearched;

		public Vector3 moveFrom = default(Vector3);

		public Vector3 moveTo = default(Vector3);

		private RectTransform rectTransform
		{
			get
			{
				// The search flag also caches a missing RectTransform, so GetComponent runs at
				// most once.
				if (!this.rectTransformSearched)
				{
					this._rectTransform = GetComponent<RectTransform>();
					this.rectTransformSearched = true;
				}
				return this._rectTransform;
			}
		}

		private Vector3 localPosition
		{
			get
			{
				if (this.rectTransform != null)
				{
					return this.rectTransform.anchoredPosition3D;
				}
				return base.transform.localPosition;
			}
			set
			{
				if (this.rectTransform != null)
				{
					this.rectTransform.anchoredPosition3D = value;
				}
				else
				{
					base.transform.localPosition = value;
				}
			}
		}

		/// <summary>
		/// An eased value of 0 places the object at moveFrom and 1 at moveTo.
		/// </summary>
		protected override void UpdateAnimation(float easedTime)
		{
			// The positions go through Vector3.Lerp, so z is interpolated along with x and y
			// between moveFrom and moveTo.
			this.localPosition = Vector3.Lerp(this.moveFrom, this.moveTo, easedTime);
		}
	}
}
