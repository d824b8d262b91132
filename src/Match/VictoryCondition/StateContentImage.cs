using System;
using UnityEngine;
using UnityEngine.UI;

using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 状態のコンテンツ - 画像 - クラス
	/// </summary>
	public class StateContentImage : MonoBehaviour, IStateContent
	{
		#region #method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StateContentImage()
		{

		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="data">データ</param>
		public void Show( Data data )
		{
			// Set checks for null again, so it stays correct when called directly.
			if( data == null )
			{
				Debug.LogError( "data is null" );
				return ;
			}
			Set( data );
		}

		/// <summary>
		/// セット
		/// </summary>
		/// <param name="data">データ</param>
		private void Set( Data data )
		{
			if( data == null )
			{
				Debug.LogError( "data is null" );
				return ;
			}
			// This only validates the data. No image is changed here.
			if( data.conditionState == null )
			{
				Debug.LogError( "data.conditionState is null" );
				return ;
			}
		}
		#endregion
	}
}
