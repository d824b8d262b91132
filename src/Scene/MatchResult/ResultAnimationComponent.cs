/*
 * Drives the ranking-match result animation. Prepare stores the next-button callback and computes
 * the ranking score before and after this match from the previous best scores and the gained
 * score. It also sets the animator's IsHighScoreUpdated flag, configures the two count-up
 * components, and fills the rank, bonus, border and rank-up texts. OnCountGainedScoreUp and
 * OnCountRankingScoreUp each start one count-up. Prepare must run before the next button is
 * pressed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Match;

namespace Minerel.Scene.MatchResult
{
	public class ResultAnimationComponent : MonoBehaviour
	{
		/// <summary>
		/// Applied to both the gained-score and ranking-score count-ups.
		/// </summary>
		const float TextCountDuration = 0.5f;	// テキストカウントアップにかかる時間[s]
		const string TextBorderFormat = "{0}pt";	// ボーダー表記が変わることもあるのかな、と思って定数化
		#region アニメーション側でワークが必要なコンポーネント

		[SerializeField, NotNull]
		Animator animator;
		[SerializeField, NotNull]
		RankingScoreCountUpComponent gainedScoreComponent;
		[SerializeField, NotNull]
		RankingScoreCountUpComponent rankingScoreComponent;

		#endregion

		#region テキスト

		[SerializeField, NotNull]
		Text textRanking;
		[SerializeField, NotNull]
		Text textVictoryBonus;
		[SerializeField, NotNull]
		Text textOppnentBonus;
		[SerializeField, NotNull]
		Text textScoreBonus;

		#endregion

		[SerializeField, NotNull]
		Button buttonNext;
		[SerializeField, NotNull]
		Text textGainedScore;   // 獲得スコア
		[SerializeField, NotNull]
		Text textRankingScore;  // ランキングスコア

		[SerializeField, NotNull]
		Text textBorder;    // ボーダー
		[SerializeField, NotNull]
		Text textRankup;	// ランクアップ成功数
		
		#region ボーナスアイコン

		[SerializeField, NotNull]
		GameObject objectScoreBonusIcon;
		[SerializeField, NotNull]
		GameObject objectOpponentBonusIcon;
		[SerializeField, NotNull]
		GameObject objectVictoryBonusIcon;

		#endregion

		#region アクセント部分のアイコン

		[SerializeField, NotNull]
		GameObject objectAimingScore;
		[SerializeField, NotNull]
		GameObject objectAccumlatedScore;

		#endregion
		
		/// <summary>
		/// Invoked by the next button. It stays null until Prepare assigns it, so a press before
		/// Prepare throws a NullReferenceException.
		/// </summary>
		event Action onCompleted;

		#region Unity

		/// <summary>
		/// The click handler is registered once here. It calls whatever callback the latest Prepare
		/// stored.
		/// </summary>
		void Awake()
		{
			SerializeFieldTest.NotNullTest(this);

			// ボタン押下時に実行するアクションを定義しておく
			this.buttonNext.OnOneClick(() => this.onCompleted());
		}

		#endregion

		#region public interface

		/// <summary>
		/// アニメーションさせるための設定を行います。
		/// </summary>
		/// <param name="argument"></param>
		/// <param name="action">次へボタン押下時のアクション</param>
		/// <returns>設定に成功したか</returns>
		public bool Prepare(MatchResultScene.Argument argument, Action action)
		{
			try
			{
				// キャプチャ
				this.onCompleted = action;

				// An unknown ranking id makes Prepare return false before any text or animator
				// state is set.
				var rankingMaster = Manager.Master.Ranking.Get((int)argument.rankingId);
				if (rankingMaster == null)
				{
					return false;
				}

				#region スコア算出

				// Example with highRecordNumber 3. With previous bests [100, 80, 50] and a gain of
				// 70, the slots are full and 50 < 70, so the score goes from 230 to 230 - 50 + 70
				// = 250. With a gain of 40 it stays at 230 and the flag is false. With only [100,
				// 80], the result is 180 + 70 = 250.
				int fromScore = 0;
				int toScore = 0;
				if (argument.rankingPreBestScores == null || argument.rankingPreBestScores.Count == 0)
				{
					// 記録がなければ獲得スコアがそのままランキングスコアになる
					this.animator.SetBool("IsHighScoreUpdated", true);
					toScore = argument.result.gainYell;
				}
				else
				{
					fromScore = argument.rankingPreBestScores.Sum();
					toScore = fromScore;
					if (argument.rankingPreBestScores.Count < rankingMaster.highRecordNumber)
					{
						// 記録枠に空きがあれば加算
						this.animator.SetBool("IsHighScoreUpdated", true);
						toScore += argument.result.gainYell;
					}
					else if (argument.rankingPreBestScores.Min() < argument.result.gainYell)
					{
						// 最低記録を上回っていれば入れ替え
						this.animator.SetBool("IsHighScoreUpdated", true);
						toScore -= argument.rankingPreBestScores.Min();
						toScore += argument.result.gainYell;
					}
					else
					{
						this.animator.SetBool("IsHighScoreUpdated", false);
					}
				}

				// 獲得スコアインスペクタ設定
				this.gainedScoreComponent.From = 0;
				// The gained score always counts up from 0 to this match's gain.
				this.gainedScoreComponent.To = argument.result.gainYell;
				this.gainedScoreComponent.Duration = TextCountDuration;

				// ランキングスコアインスペクタ設定
				this.rankingScoreComponent.From = fromScore;
				this.rankingScoreComponent.To = toScore;
				this.rankingScoreComponent.Duration = TextCountDuration;

				#endregion

				#region プラス演出リザルト用数値

				// ランキング順位
				this.textRanking.text = Localize.I.Format("RankingResultRankingAfterFormat", argument.afterRank);

				// 勝利ボーナス％、なかった場合は図柄を消す
				int victoryBonus = YellContent.GetWinBonusPoint(argument.result.gainYellDetails);
				// A bonus of zero or less hides its icon and leaves that bonus text as it was.
				if (victoryBonus > 0)
				{
					this.textVictoryBonus.text = MatchCommon.GetPercentString(victoryBonus);
				}
				else
				{
					this.objectVictoryBonusIcon.SetActive(false);
				}

				// 相手の累計勝利数などの％、ない場合は図柄を消す
				if (argument.result.enemyGradeBonus > 0)
				{
					this.textOppnentBonus.text = MatchCommon.GetPercentString(argument.result.enemyGradeBonus);
				}
				else
				{
					this.objectOpponentBonusIcon.SetActive(false);
				}

				// 得点によるボーナス％、ない場合は図柄を消す
				if (argument.totalScoreBonus > 0)
				{
					this.textScoreBonus.text = MatchCommon.GetPercentString(argument.totalScoreBonus);
				}
				else
				{
					this.objectScoreBonusIcon.SetActive(false);
				}

				#endregion

				#region 数値部分

				// 獲得スコア
				this.textGainedScore.text = this.gainedScoreComponent.From.ToString();

				// ランキングスコア
				this.textRankingScore.text = this.rankingScoreComponent.From.ToString();

				#endregion

				#region アクセント部分の表示

				// A null list counts as free slots here, just like an empty one. Once the slots
				// are full, the border shown is the lowest previous best, for example "50pt".
				if (argument.rankingPreBestScores == null || argument.rankingPreBestScores.Count < rankingMaster.highRecordNumber)
				{
					// 記録枠に空きがある場合は累計の件数を表示する
					this.objectAimingScore.SetActive(false);
					this.objectAccumlatedScore.SetActive(true);
					Text accumlatedText = this.objectAccumlatedScore.GetComponentInChildren<Text>();
					if (accumlatedText != null)
					{
						accumlatedText.text = Localize.I.Format("RankingResultScoreListlessFormat", rankingMaster.highRecordNumber);
					}
					else
					{
						Debug.LogError("[ResultAnimationComponent.Prepare] text object not found.");
					}
				}
				else
				{
					// 記録枠が埋まっている場合はボーダーを表示する
					this.objectAimingScore.SetActive(true);
					this.objectAccumlatedScore.SetActive(false);
					this.textBorder.text = string.Format(TextBorderFormat, argument.rankingPreBestScores.Min());
				}

				#endregion

				// ランクアップ数値
				this.textRankup.gameObject.SetActive(argument.afterRank < argument.rankingTopDisplayedRank);
				// The text is always set but is shown only when the rank improved. For example,
				// moving from 12 to 5 shows 7.
				this.textRankup.text = Localize.I.Format("RankingResultRankUpdatedFormat", argument.rankingTopDisplayedRank - argument.afterRank);
			}
			catch (Exception e)
			{
				// Any exception is logged and returns false. Texts and icons set before the
				// failure stay as they are.
				Debug.LogException(e);
				return false;
			}
			return true;
		}

		#endregion

		#region アニメーションの設定から呼ばれるメソッド
		
		/// <summary>
		/// Starts the gained-score count-up with the values set by Prepare.
		/// </summary>
		public void OnCountGainedScoreUp()
		{
			try
			{
				this.gainedScoreComponent.Execute();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Starts the ranking-score count-up from the previous total to the new total.
		/// </summary>
		public void OnCountRankingScoreUp()
		{
			try
			{
				this.rankingScoreComponent.Execute();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		#endregion
	}
}
