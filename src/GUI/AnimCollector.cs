/*
 * Plays a list of child animations together in the same direction and reports finished once every
 * child is missing, inactive in the hierarchy or stopped. With autoSetActive it activates itself
 * before a forward play and deactivates itself after a reverse play ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Minerel.GUI
{
	public class AnimCollector : AnimBase
	{
		[SerializeField]
		private bool autoSetActive;

		[SerializeField]
		private List<AnimBase> animList;

		private List<GameObject> hiddenObjects = new List<GameObject>();

		protected override void Awake()
		{
			for (int i = 0; i < this.animList.Count; i++)
			{
				if (this.animList[i])
				{
					// Children are stopped from auto-playing so that they start only through this
					// collector.
					this.animList[i].SuppressionPlayOnStart();
				}
			}
			base.OnFinish += delegate
			{
				// Status is still PlayingReverse here because AnimBase raises OnFinish before
				// resetting it.
				if (this.autoSetActive && base.Status == AnimBase.PlayingStatus.PlayingReverse)
				{
					base.gameObject.SetActive(false);
				}
			};
		}

		public override void Play(bool isReverse = false)
		{
			// This runs before base.Play, so the object is reactivated before a forward play
			// starts.
			if (this.autoSetActive && !isReverse)
			{
				base.gameObject.SetActive(true);
			}
			for (int i = 0; i < this.animList.Count; i++)
			{
				if (this.animList[i])
				{
					this.animList[i].Play(isReverse);
				}
			}
			base.Play(isReverse);
		}

		protected override bool IsFinished()
		{
			return this.animList.All((AnimBase a) => !a || !a.gameObject.activeInHierarchy || !a.Playing);
		}

		public void SetVisibility(bool visible)
		{
			if (!visible)
			{
				this.hiddenObjects.Clear();
				for (int i = 0; i < this.animList.Count; i++)
				{
					if (this.animList[i])
					{
						GameObject gameObject = this.animList[i].gameObject;
						// Only children that were active are hidden and remembered, so showing
						// again restores just those.
						if (gameObject.activeSelf)
						{
							gameObject.SetActive(false);
							this.hiddenObjects.Add(gameObject);
						}
					}
				}
				return;
			}
			for (int j = 0; j < this.hiddenObjects.Count; j++)
			{
				this.hiddenObjects[j].SetActive(true);
			}
			this.hiddenObjects.Clear();
		}
	}
}
