/*
 * Switches the result logo between win, lose and draw; each method activates exactly one of three
 * Image objects and deactivates the other two.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 勝敗コンポーネント クラス
	/// </summary>
	public class WinOrLoseComponent : MonoBehaviour
	{
		#region #serialize

		/// <summary>
		/// All three images must be assigned, because every Show method touches each of them
		/// without a null check.
		/// </summary>
		[SerializeField]	private Image			imageLogoWin	= null;
		[SerializeField]	private Image			imageLogoLose	= null;
		[SerializeField]	private Image 			imageLogoDraw	= null;

		#endregion


		#region #method
		/// <summary>
		/// 勝利を表示
		/// </summary>
		public void ShowWin()
		{
			this.imageLogoWin.gameObject.SetActive( true );
			this.imageLogoLose.gameObject.SetActive( false );
			this.imageLogoDraw.gameObject.SetActive( false );
		}

		/// <summary>
		/// 敗北を表示
		/// </summary>
		public void ShowLose()
		{
			this.imageLogoWin.gameObject.SetActive( false );
			this.imageLogoLose.gameObject.SetActive( true );
			this.imageLogoDraw.gameObject.SetActive( false );
		}
		
		/// <summary>
		/// 引き分けを表示
		/// </summary>
		public void ShowDraw()
		{
			this.imageLogoWin.gameObject.SetActive( false );
			this.imageLogoLose.gameObject.SetActive( false );
			this.imageLogoDraw.gameObject.SetActive( true );
		}
		#endregion
	}
}
