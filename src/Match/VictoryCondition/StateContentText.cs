/*
 * Writes the victory-condition target into a UI Text through a localized format string chosen by
 * condition type. Show rejects null data, and Set picks the count and the key for the type.
 * TextSet then formats the localized string with the count as its first argument.
 */
using UnityEngine;
using UnityEngine.UI;

using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 状態のコンテンツ - テキスト -クラス
	/// </summary>
	public class StateContentText : MonoBehaviour, IStateContent
	{
		#region #serialize
		/// <summary>
		/// Assigned in the inspector; TextSet logs and leaves the display unchanged when it is
		/// missing.
		/// </summary>
		[SerializeField]	private Text		text		=	null;
		#endregion


		#region #method
		/// <summary>
		/// Indexed by the integer value of Common.Type, so the entry order has to follow the enum
		/// order. Only Yell and GainLoss have keys here.
		/// </summary>
		private static string[] localizes = new string[]
		{
			null,                                       // Type.OneWin
			null,                                       // Type.WinningStreak
			"MatchVictoryConditionStateContentYell",    // Type.Yell
			null,                                       // Type.Loss
			null,                                       // Type.Gain
			"MatchVictoryConditionStateContentGainLoss" // Type.GainLoss
		};
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="data">データ</param>
		public void Show( Data data )
		{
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
			if( data.conditionState == null )
			{
				Debug.LogError( "data.conditionState is null" );
				return ;
			}
			// Only Yell and GainLoss carry a target count; for any other type, 0 is passed to the
			// format call.
			int count = 0;
			switch( data.conditionType )
			{
				case Type.Yell:			// 成長ポイント
				case Type.GainLoss:		// 得失点(得点ー失点)
					count = data.conditionState.conditionCount;
					break;
				default:
					break;
			}
			// Example: GainLoss is 5, which is within the six entries, so it picks its key. None
			// is 6 and falls through to the error branch.
			int typeIndex = (int)data.conditionType;
			if ( typeIndex < localizes.Length )
			{
				TextSet( localizes[ typeIndex ], count );
			}
			else
			{
				Debug.LogError( "localizes.Length is not enough. localizes.Length:" + localizes.Length + " type:" + typeIndex );
			}
		}

		/// <summary>
		/// テキストセット
		/// </summary>
		/// <param name="localize">ローカライズ文字列</param>
		/// <param name="count">現在の勝利数</param>
		private void TextSet( string localize, int count )
		{
			if( this.text == null )
			{
				Debug.LogError( "text is null" );
				return ;
			}
			// count is inserted wherever the localized string has {0}; for a target of 30, that
			// slot shows 30.
			this.text.text = string.Format( Minerel.GUI.Localize.I.Get( localize ), count );
		}
		#endregion
	}
}
