/*
 * Base for GUI animations: Update polls the subclass's IsFinished while a play is running, raises
 * OnFinish, then returns Status to Stop. A play-on-start component fetches a loading handler in
 * Awake and starts itself once that handler allows it; Play and SuppressionPlayOnStart clear the
 * handler, so the automatic start happens at most once.
 */
using System;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
	public abstract class AnimBase : MonoBehaviour
	{
		public enum PlayingStatus
		{
			Stop,
			PlayingForward,
			PlayingReverse
		}

		[SerializeField]
		private bool isPlayOnStart = true;

		private LoadingScreen.Handler waitingHandler;

		public AnimBase.PlayingStatus Status
		{
			get;
			private set;
		}

		public bool Playing
		{
			get
			{
				return this.Status != AnimBase.PlayingStatus.Stop;
			}
		}

		public event Action OnFinish;

		protected virtual void Awake()
		{
			if (this.isPlayOnStart)
			{
				this.waitingHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
			}
		}

		protected virtual void Update()
		{
			this.CheckAndPlayOnStart();
			if (this.Status != AnimBase.PlayingStatus.Stop && this.IsFinished())
			{
				if (this.OnFinish != null)
				{
					// OnFinish runs before Status is reset, so listeners can still see which
					// direction just finished.
					this.OnFinish();
				}
				this.Status = AnimBase.PlayingStatus.Stop;
			}
		}

		public virtual void Play(bool isReverse = false)
		{
			this.waitingHandler = null;
			this.Status = (isReverse ? AnimBase.PlayingStatus.PlayingReverse : AnimBase.PlayingStatus.PlayingForward);
		}

		public void SuppressionPlayOnStart()
		{
			this.isPlayOnStart = false;
			this.waitingHandler = null;
		}

		protected void CheckAndPlayOnStart()
		{
			if (this.waitingHandler == null)
			{
				return;
			}
			if ((int)this.waitingHandler.CurrentScreenType <= 1 || this.waitingHandler.Hiding)
			{
				this.Play(false);
			}
		}

		protected abstract bool IsFinished();
	}
}
