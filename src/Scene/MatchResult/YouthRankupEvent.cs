/*
 * Hands over from the youth rank-up effect to the rank-up value display. OnFinish hides the root
 * object and activates the value object, each only when it is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// ユース昇格イベント クラス
	/// </summary>
	public class YouthRankupEvent : MonoBehaviour
	{
		#region #serialize

		[SerializeField]	private GameObject	root		=	null;
		[SerializeField]	private GameObject	gameObjectYouthRankupValue		=	null;

		#endregion


		#region #method
		/// <summary>
		/// コールバック - アニメーション終了時
		/// </summary>
		public void OnFinish()
		{
			if (this.root != null)
			{
				this.root.SetActive(false);
			}
			if (this.gameObjectYouthRankupValue != null)
			{
				this.gameObjectYouthRankupValue.SetActive(true);
			}
		}	
		#endregion
	}
}
