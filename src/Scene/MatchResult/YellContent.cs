/*
 * Fills the growth-point panel with a title chosen by match type, the gained points, and a
 * breakdown badge. It also offers a helper that totals the win-bonus percentage from the
 * breakdown. Set writes each field independently, so a missing Text skips only that field. A null
 * result or badge ends the call before the badge is shown.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 成長ポイント内容クラス
	/// </summary>
	public class YellContent : MonoBehaviour
	{
		#region #serialize

		[SerializeField]	private	Text		textTitle;
		[SerializeField]	private Text		textYell;
		[SerializeField]	private Badge		badge;

		#endregion


		#region #method
		/// <summary>
		/// 闘志の内訳のうち勝利ボーナスの％ (ButtonYellDetail で内訳に出さない行)
		/// </summary>
		public static int GetWinBonusPoint( System.Collections.Generic.List<Model.MatchYellDetail> details )
		{
			int bonus = 0;
			if( details == null )
			{
				return bonus;
			}
			foreach( var detail in details )
			{
				var record = Manager.Master.MatchGradeEvaluate.GetById( detail.id );
				if( record != null
					&& ButtonYellDetail.IsPlayTypeWin( record.playType )
					&& (MatchYellDetailUnitType)record.unitType == MatchYellDetailUnitType.Percent )
				{
					// Adds count times the master coefficient for entries that are win-type and
					// percent-unit; for example, a detail with count 2 and coefficient 5 adds 10.
					// Entries without a master record are skipped, and a null list gives 0.
					bonus += detail.count * record.coefficient;
				}
			}
			return bonus;
		}

		/// <summary>
		/// セット
		/// </summary>
		public void Set( MatchResultScene.Argument argument )
		{
			if( argument == null )
			{
				Debug.LogError( "argument is null" );
				return ;
			}
			if ( this.textTitle == null )
			{
				Debug.LogError( "textRewardTitle is null" );
			}
			else
			{
				// Every match type other than CinderellaMatch gets the event title.
				if ( argument.matchType == Match.MatchCommon.MatchType.CinderellaMatch )
				{
					this.textTitle.text = Localize.I.Get( "MatchPromotionTextCinderella" );
				}
				else
				{
					// イベント条件
					this.textTitle.text = Localize.I.Get( "MatchPromotionTextEvent" );
				}
			}
			if ( this.textYell == null )
			{
				Debug.LogError( "textRewardYell is null" );
			}
			else if ( argument.result != null )
			{
				// With a null result, the points text keeps its previous content; the check below
				// then logs and stops.
				this.textYell.text = argument.result.gainYell.ToString();
			}

			// バッジ
			if( argument.result == null )
			{
				Debug.LogError( "argument.result is null" );
				return ;
			}
			if( this.badge == null )
			{
				Debug.LogError( "badge is null" );
				return ;
			}

			this.badge.ShowBadge( argument.result.gainYellDetails );
		
		}	
		#endregion
	}
}
