using System;
using UnityEngine;

namespace Minerel.Charageki
{
	/// <summary>
	/// Receives the animation events of the bond token reward: the prologue starting the body
	/// animation, and a token's animation ending.
	/// </summary>
	public class CharagekiRewardBondsEvidenceEvent : MonoBehaviour
	{
		public event Action OnStartBodyAnimation;

		public event Action OnFinish;

		/// <summary>
		/// プロローグから本体アニメーションへ移る時にアニメーションイベントから呼ばれる.
		/// </summary>
		public void StartBodyAnimation()
		{
			if (OnStartBodyAnimation != null)
			{
				OnStartBodyAnimation();
			}
		}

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
