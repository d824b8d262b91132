/*
 * Fills the result screen's valuation area with the growth points still needed for the next reward
 * item and for a promotion match, then shows the earned growth points. ShowValuation first stores
 * the argument in a field that DecideItemShowing and DecidePromotionShowing read. It computes both
 * remaining values from master data, toggles the two panels, and starts the alternating fade when
 * both are visible. Last, it hands the argument to YellContainer with the layout that matches what
 * was shown.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using VictoryConditionType = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Scene.MatchResult
{
	/// <summary>
	/// 評価コンポーネント クラス
	/// </summary>
	public class ValuationComponent : MonoBehaviour
	{
		#region #serialize

		[SerializeField]	private GameObject		gameObjectValuationNextItem;
		[SerializeField]	private CanvasGroup		canvasGroupValuationNextItem;
		[SerializeField]	private Text			textValuationNextItem;
		[SerializeField]	private Text			textValuationNextItemValue;

		[SerializeField]	private GameObject		gameObjectValuationPromotion;
		[SerializeField]	private CanvasGroup		canvasGroupValuationPromotion;
		[SerializeField]	private Text			textValuationPromotion;
		[SerializeField]	private Text			textValuationNextPromotion;
		[SerializeField]	private YellContainer	yellContainer;

		#endregion

		#region #field
		/// <summary>
		/// Set at the start of ShowValuation; the two Decide methods read it, so they must not run
		/// before ShowValuation has stored it.
		/// </summary>
		private MatchResultScene.Argument argument;
		#endregion


		#region #method
		/// <summary>
		/// 評価を表示
		/// </summary>
		/// <param name="arg">引数</param>
		public void ShowValuation( MatchResultScene.Argument arg )
		{
			this.argument = arg;

			// 「次のチームアイテムから解禁されるのは」は勝ち・負け関係無く成長ポイントで解放条件を満たしているかで
			// 次に降臨チームアイテムを受け取るために必要な成長ポイントを出し表示するかを分ける

			var nextReward = Minerel.Manager.Master.CinderellaMatchPointReward
					.Where(a=> a.youthRank == this.argument.afterUser.youthRank)
					.Where(a => a.requireTotalYell > this.argument.afterUser.yell )
					.OrderBy(a => a.requireTotalYell)
					.FirstOrDefault();
			// nextReward is the cheapest reward for the user's current youth rank whose
			// requirement exceeds the current growth points. For example, with 120 points and
			// requirements of 100, 150 and 200, it is the 150 entry, which gives 30 here. When no
			// such reward remains, the value stays 0.
			int nextRewardValue = 0;
			if (nextReward != null)
			{
				nextRewardValue = nextReward.requireTotalYell - this.argument.afterUser.yell;
			}

			var promoteData = Minerel.Manager.Master.CinderellaMatchYouthRankConfig
					.Where( a=> a.youthRank == this.argument.afterUser.youthRank )
					.FirstOrDefault();

			int nextConditionValue = 0;
			if( promoteData != null )
			{
				// Remaining points to the promotion-battle requirement, clamped so that a user
				// already past it sees 0. For example, 300 required and 120 held gives 180.
				// Without a config row for the rank, the value stays 0.
				nextConditionValue = promoteData.promotionBattleRequireTotalYell - this.argument.afterUser.yell;
				if (nextConditionValue < 0)
				{
					nextConditionValue = 0;
				}
			}
			bool showNextItem = DecideItemShowing( nextReward );
			bool showPromotion = DecidePromotionShowing();

			// The item value text is overwritten only when the value is positive; otherwise
			// whatever text the object already holds remains.
			if (showNextItem && nextRewardValue > 0)
			{
				this.textValuationNextItemValue.text = nextRewardValue.ToString();
			}
			if (showPromotion)
			{
				// When a promotion is already occurring but the rank has not changed yet, 0 is
				// shown as remaining.
				if (this.argument.isPromotionOccurring && this.argument.preYouthRank == this.argument.afterUser.youthRank)
				{
					this.textValuationNextPromotion.text = "0";
				}
				else
				{
					this.textValuationNextPromotion.text = nextConditionValue.ToString();
				}
			}
			this.gameObjectValuationNextItem.SetActive( showNextItem );
			this.gameObjectValuationPromotion.SetActive( showPromotion );

			if (showNextItem)
			{
				if (showPromotion)
				{
					// The alternating fade runs only when both panels share the space; with one
					// panel, its alpha stays as set in the prefab.
					StartCoroutine(AnimateValuationAlternately());
				}
			}

			YellContainer.Container container = YellContainer.Container.Yell;
			// Any non-OneWin condition also uses the layout with the extra row, even when both
			// valuation panels are hidden.
			if (showNextItem || showPromotion || this.argument.victoryConditionType != VictoryConditionType.OneWin )
			{
				container = YellContainer.Container.YellWithNext;
			}
			if ( this.yellContainer == null )
			{
				Debug.LogError( "yellContainer is null" );
				return;
			}
			this.yellContainer.ShowYell( this.argument, container );
		}

		/// <summary>
		/// 以下四つの表示への切り替えを判定
		/// </summary>
		/// <param name="nextReward"></param>
		/// <returns></returns>
		private bool DecideItemShowing(Minerel.Model.Master.CinderellaMatchPointReward nextReward)
		{
			// 強化シナリオでサムネ詳細を見た時の表示制限を考えると通常時は常に隠す
			if (this.argument.victoryConditionType != VictoryConditionType.OneWin)
			{
				// Non-OneWin conditions hide the item panel.
				return false;
			}

			// 何かの間違いで次のスタイルアイテムをもらえるかわからないのにここまで来てしまった時は表示を消す
			bool isGetItem = nextReward != null;
			if (isGetItem == false)
			{
				return false;
			}
			// Shown only in a CinderellaMatch, and only when no promotion is occurring or the rank
			// has already changed.
			return (
				this.argument.matchType == Match.MatchCommon.MatchType.CinderellaMatch &&
				(this.argument.isPromotionOccurring == false || this.argument.preYouthRank != this.argument.afterUser.youthRank)
			);
		}

		/// <summary>
		/// 以下四つの表示への切り替えを判定
		/// </summary>
		/// <returns></returns>
		private bool DecidePromotionShowing()
		{
			// 強化シナリオでサムネ詳細を見た時の表示制限を考えると通常時は常に隠す
			if (this.argument.victoryConditionType != VictoryConditionType.OneWin)
			{
				return false;
			}
			// Hidden outside a CinderellaMatch or once argument.isYouthRankUpperLimit is set.
			return (this.argument.matchType == Match.MatchCommon.MatchType.CinderellaMatch && !argument.isYouthRankUpperLimit );
		}

		/// <summary>
		/// Cycles the two panels without end. The item panel shows for 2 seconds and fades out over
		/// 0.5 seconds. The promotion panel then fades in within a 2-second wait and fades out, and
		/// the item panel fades back in, so each loop lasts 5 seconds. It ends only when Unity
		/// stops the coroutine, for example when the object is deactivated or destroyed.
		/// </summary>
		private IEnumerator AnimateValuationAlternately()
		{
			this.canvasGroupValuationNextItem.alpha = 1;
			this.canvasGroupValuationPromotion.alpha = 0;
			yield return new WaitForSeconds( 2 );
			while( true )
			{
				this.canvasGroupValuationNextItem.DOFade( 0, 0.5f );
				yield return new WaitForSeconds( 0.5f );
				this.canvasGroupValuationPromotion.DOFade( 1, 0.5f );
				yield return new WaitForSeconds( 2f );
				this.canvasGroupValuationPromotion.DOFade( 0, 0.5f );
				yield return new WaitForSeconds( 0.5f );
				this.canvasGroupValuationNextItem.DOFade( 1, 0.5f );
				yield return new WaitForSeconds( 2f );
			}			
		}
		#endregion
	}
}
