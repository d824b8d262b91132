/*
 * Shows the streak progress of a victory condition as two texts, the current streak and the
 * required streak. Show rejects null data. Set then reads winningStreakCurrentCount and
 * winningStreakConditionCount from conditionState and writes each one to its Text field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
	/// <summary>
	/// 状態のコンテンツ - テキスト -クラス
	/// </summary>
	public class StateContentWinningStreak : MonoBehaviour, IStateContent
	{
		#region #serialize
		/// <summary>
		/// Holds the target part. ConditionSet prefixes it with a slash, so a target of 3 reads
		/// "/3" next to the current count.
		/// </summary>
		[SerializeField]	private Text		condition	=	null;
		[SerializeField]	private Text		current		=	null;
		#endregion

		#region #method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StateContentWinningStreak()
		{

		}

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
			ConditionSet( data.conditionState.winningStreakConditionCount );
			CurrentSet( data.conditionState.winningStreakCurrentCount );
		}

		/// <summary>
		/// 条件セット
		/// </summary>
		/// <param name="count">連勝目標値</param>
		private void ConditionSet( int count )
		{
			// A missing Text reference is skipped without logging, unlike the null checks on data.
			if( this.condition != null )
			{
				this.condition.text = "/" + count;
			}
		}

		/// <summary>
		/// 現在セット
		/// </summary>
		/// <param name="count">現在連勝中の数</param>
		private void CurrentSet( int count )
		{
			if( this.current != null )
			{
				// Concatenating with an empty string turns the count into its decimal text, so 1
				// becomes "1".
				this.current.text = count + "";
			}
		}
		#endregion
	}
}
