/*
 * Shows each side's final score on the match result screen, in winning or losing style, with an x
 * suffix for walk-off endings. ShowScore picks which of four Text objects are active from the
 * result value. It then totals the per-inning scores and gives the top or bottom total to the user
 * by batting order. Finally it asks MatchCommon for the game-set status to decide whether to
 * append the suffix.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match;
using Minerel.Model;

using MatchGameSetStatus = Minerel.Match.MatchCommon.MatchGameSetStatus;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// スコアコンポーネント クラス
	/// </summary>
	public class ScoreComponent : MonoBehaviour
	{
		/// <summary>
		/// 勝敗 (ShowScore の winOrLose の値)
		/// </summary>
		public enum ResultType
		{
			/// <summary>
			/// These values match the winOrLose integers that ShowScore compares against; any value
			/// other than 0 or 1 is handled as a draw.
			/// </summary>
			Win = 0,
			Lose = 1,
			Draw = 2,
		}

		#region #serialize

		[SerializeField]	private Text		textScoreWinUser;
		[SerializeField]	private Text		textScoreLoseUser;
		[SerializeField]	private Text		textScoreWinEnemy;
		[SerializeField] 	private Text		textScoreLoseEnemy;

		#endregion

		#region #method
		/// <summary>
		/// スコアを表示
		/// </summary>
		/// <param name="winOrLose">0：勝ち、1：負け、その他：引き分け</param>
		/// <param name="bat1st">先攻後攻</param>
		/// <param name="inningScores">回ごとのスコア情報</param>
		public void ShowScore( int winOrLose, MatchResultScene.Bat1st bat1st, MatchInningScore inningScores )
		{
			if( winOrLose == 0 )
			{
				this.textScoreWinUser.gameObject.SetActive( true );
				this.textScoreLoseUser.gameObject.SetActive( false );
				this.textScoreWinEnemy.gameObject.SetActive( false );
				this.textScoreLoseEnemy.gameObject.SetActive( true );
			}
			else if( winOrLose == 1 )
			{
				this.textScoreWinUser.gameObject.SetActive( false );
				this.textScoreLoseUser.gameObject.SetActive( true );
				this.textScoreWinEnemy.gameObject.SetActive( true );
				this.textScoreLoseEnemy.gameObject.SetActive( false );
			}
			else
			{
				// Draw: both sides use the losing-style text.
				this.textScoreWinUser.gameObject.SetActive( false );
				this.textScoreLoseUser.gameObject.SetActive( true );
				this.textScoreWinEnemy.gameObject.SetActive( false );
				this.textScoreLoseEnemy.gameObject.SetActive( true );
			}

			int scoreUser;
			int scoreEnemy;
			// Sums every inning entry; for example, top innings of 1, 0 and 2 give 3.
			int topScore    = inningScores.top.Sum();
			int bottomScore = inningScores.bottom.Sum();
			// Bat1st.Left means the user batted in the top halves, so the user gets the top total.
			// Any other value gives the user the bottom total.
			if( bat1st == MatchResultScene.Bat1st.Left )
			{
				scoreUser  = topScore;
				scoreEnemy = bottomScore;
			}
			else
			{
				scoreUser  = bottomScore;
				scoreEnemy = topScore;
			}
			// Both style texts of each side get the score, so whichever one was activated above
			// shows the same number.
			this.textScoreWinUser.text = scoreUser.ToString();
			this.textScoreLoseUser.text = scoreUser.ToString();

			this.textScoreWinEnemy.text = scoreEnemy.ToString();
			this.textScoreLoseEnemy.text = scoreEnemy.ToString();
			
			// 家コールの付与
			MatchGameSetStatus matchGameSetStatus = MatchCommon.GetMatchGameSetStatus( inningScores );
			switch( matchGameSetStatus )
			{
				case MatchGameSetStatus.NoAfter:
				case MatchGameSetStatus.WalkOff:
				{
					// The suffix goes on the user's texts only for a win; for a loss or any other
					// value it goes on the enemy's texts.
					if( winOrLose == 0 )
					{
						this.textScoreWinUser.text = this.textScoreWinUser.text + "x";
						this.textScoreLoseUser.text = this.textScoreLoseUser.text + "x";
					}
					else
					{
						this.textScoreWinEnemy.text = this.textScoreWinEnemy.text + "x";
						this.textScoreLoseEnemy.text = this.textScoreLoseEnemy.text + "x";
					}
					break;
				}
				// Games still in progress or ended normally keep the plain score.
				case MatchGameSetStatus.DuringGame:
					break;
				case MatchGameSetStatus.Normal:
					break;
			}
		}
		#endregion
	}
}
