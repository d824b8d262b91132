/*
 * Relays steps of the rank-up value effect to subscribers. OnStart hides the earlier animation
 * object. OnChangeValue and OnFinish each raise their event once and then clear it, and OnFinish
 * also hides the root.
 */
using System;
using UnityEngine;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// ユース昇格値イベント クラス
	/// </summary>
	public class YouthRankupValueEvent : MonoBehaviour
	{
		#region #serialize

		[SerializeField]	private GameObject	root				=	null;
		[SerializeField]	private GameObject	formerAnimation		=	null;

		#endregion


		#region #event
		/// <summary>
		/// 値変更時のアクション
		/// </summary>
		public event Action ChangeValueAction;

		/// <summary>
		/// ダイアログ表示時のアクション
		/// </summary>
		public event Action ShowDialogAction;
		#endregion


		#region #method
		/// <summary>
		/// コールバック - アニメーション開始時
		/// </summary>
		public void OnStart()
		{
			if (this.formerAnimation != null)
			{
				this.formerAnimation.SetActive(false);
			}
		}

		/// <summary>
		/// コールバック - 値変更時
		/// </summary>
		public void OnChangeValue()
		{
			if (this.ChangeValueAction != null)
			{
				this.ChangeValueAction();
				// Cleared after it is raised, so later calls do nothing until handlers are added
				// again.
				this.ChangeValueAction = null;
			}
		}

		/// <summary>
		/// コールバック - アニメーション終了時
		/// </summary>
		public void OnFinish()
		{
			if (this.ShowDialogAction != null)
			{
				// Raised before the root is deactivated, so handlers run while the root is still
				// active.
				this.ShowDialogAction();
				this.ShowDialogAction = null;
			}
			if (this.root != null)
			{
				this.root.SetActive(false);
			}
		}
		#endregion
	}
}
