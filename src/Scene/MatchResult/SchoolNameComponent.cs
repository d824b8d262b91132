using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 学校名コンポーネント クラス
	/// </summary>
	public class SchoolNameComponent : MonoBehaviour
	{
		#region #serialize

		[SerializeField]    private Text textSchoolUser     = null;
		[SerializeField]    private Text textSchoolEnemy    = null;

		#endregion


		#region #method
		/// <summary>
		/// 学校名を表示
		/// </summary>
		/// <param name="player">学校名 - プレイヤー</param>
		/// <param name="enemy">学校名 - 敵</param>
		public void ShowSchoolName( string player, string enemy )
		{
			// Null names are assigned as they are, without any check.
			this.textSchoolUser.text = player;
			this.textSchoolEnemy.text = enemy;
		}
		#endregion
	}
}
