using System;
using UnityEngine;

namespace Minerel.Charageki
{
	/// <summary>
	/// Receives the animation events of a treasure box reward's animation.
	/// </summary>
	public class CharagekiRewardTreasureBoxEvent : MonoBehaviour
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
