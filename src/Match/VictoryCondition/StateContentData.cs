using UnityEngine;
using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 状態のコンテンツデータ
	/// </summary>
	public class StateContentData
	{
		#region #property
		/// <summary>
		/// 連勝目標値
		/// </summary>
		public int winningStreakConditionCount { get; set; }

		/// <summary>
		/// 連勝数
		/// </summary>
		public int winningStreakCurrentCount { get; set; }

		/// <summary>
		/// 条件判定目標値
        /// ※連勝以外
		/// </summary>
		public int conditionCount { get; set; }


		/// <summary>
		/// 条件判定実績値
		/// ※連勝以外
		/// </summary>
		public int currentCount { get; set; }
		#endregion
	}
}
