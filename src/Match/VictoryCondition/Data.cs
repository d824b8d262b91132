using System;
using UnityEngine;
using UnityEngine.UI;

using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// データ クラス
	/// </summary>
	public class Data
	{
		#region #property
		/// <summary>
		/// 条件ステータスの状態
		/// </summary>
		public Type conditionType { get; set; }
	
		/// <summary>
		/// チーム名
		/// </summary>
		public string teamName{ get; set; }

		/// <summary>
		/// 選手ID
		/// </summary>
		public int characterId{ get; set; }

		/// <summary>
		/// 説明
		/// </summary>
		public string description{ get; set; }

		/// <summary>
		/// 偵察報告
		/// </summary>
		public string reconnaissanceReport{ get; set; }

		/// <summary>
		/// ステータスのコンテンツ
		/// </summary>
		public StateContentData conditionState{ get; set; }
		
		/// <summary>
		/// 試合ごとの無勝利フラグ
		/// </summary>
		public bool isVictoryPerMatch { get; set; }	

		/// <summary>
		/// 昇格フラグ
		/// </summary>
		public bool isPromotionMatch { get; set; }	
		#endregion


		#region #method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Data()
		{
			// This is created up front so that the conditionState null checks in the content
			// classes pass for any Data made here.
			this.conditionState = new StateContentData();
		}
		#endregion
	}
}
