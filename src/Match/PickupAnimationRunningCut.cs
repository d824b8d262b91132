/*
 * Prepares the running cut, which shows no characters: SetUp sets the runner image, links each
 * child PickupAnimationEvent's result and finish events to the cut's cut-in and finish callbacks,
 * then stops the animator and hides the object. PlayAnimation is left as the base class defines
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Match.Data;
using Minerel.Match.UI;

namespace Minerel.Match
{
	public class PickupAnimationRunningCut : PickupAnimationCut
	{
		// =========================================
		// OverrideFunc

		public override void SetUp(PickupAnimation.AnimationPattern pattern, AtBat atBat)
		{
			// カットインでキャラクターは特に表示できない
			charaList.Clear();

			// このスコンプのSetUpを呼んだらすぐにRunnerImageはセットする
			this.SetRunnerImage(atBat);

			// アニメーションの最後のイベント実行
			var eventObj = this.gameObject.GetComponentsInChildren<PickupAnimationEvent>(true);
			// Children are found even when inactive, and each handler reads the callback field at
			// the moment it fires.
			foreach (var obj in eventObj)
			{
				obj.ResultEventAction = () =>
				{
					// 一回下までアニメーションしたら。
					if (this.OnCutinAnimation != null)
					{
						this.OnCutinAnimation();
					}
				};

				obj.FinishEventAction =()=>
				{
					if (this.OnFinishCallback != null)
					{
						this.OnFinishCallback();
					}
				};
			}

			// アニメータの更新を止める
			this.animator.Stop();

			// 全てのセットアップが終わったら、gameObj を一度閉じる
			this.gameObject.SetActive(false);
		}
	}
}
