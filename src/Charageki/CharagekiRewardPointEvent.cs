using System;
using UnityEngine;

namespace Minerel.Charageki
{
	/// <summary>
	/// Receives the animation events of a point reward's up or down animation.
	/// </summary>
	public class CharagekiRewardPointEvent : MonoBehaviour
	{
		public event Action OnFinish;

		/// <summary>
		/// アニメーション終了時にアニメーションイベントから呼ばれる.
		/// </summary>
		public void Finish()
		{
			if (OnFinish != null)
			{
				OnFinish();
			}
		}
	}
}
