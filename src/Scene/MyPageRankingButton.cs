/*
 * Shows the my-page ranking button for the ranking in progress. It compares server time with the
 * master's schedule strings to pick the open, aggregating or result prefab. Outside the window
 * from start to result end, nothing is instantiated. A click during aggregation opens the ranking
 * match top scene, and any other click opens the ranking top.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Match;

namespace Minerel.Scene
{
	/// <summary>
	/// マイページのランキングボタン管理クラス
	/// </summary>
	public class MyPageRankingButton : MonoBehaviour
	{
		const string IconDirPath = "AnimationPrefabs/Ranking/";
		
		public void InitButton(Model.MypageRanking ranking)
		{
			// ランキング情報がなければ表示しない
			if (ranking == null)
			{
				return;
			}

			Model.Master.Ranking currentRankingMaster = Manager.Master.Ranking.Get((int)ranking.rankingId);
			if (currentRankingMaster == null)
			{
				Debug.LogError("[MyPageRankingButton] currentRankingMaster is null");
				return;
			}

			string targetAsset = null;
			// DateTime.Parse throws on a malformed schedule string, and nothing here catches it.
			DateTime gameStartAt = DateTime.Parse(currentRankingMaster.gameStartAt);
			DateTime gameEndAt = DateTime.Parse(currentRankingMaster.gameEndAt);
			DateTime resultEndAt = DateTime.Parse(currentRankingMaster.resultEndAt);
			bool inAggregate = false;
			DateTime now = Manager.TimeManager.Now;

			// 開催前
			if (now.CompareTo(gameStartAt) < 0)
			{
				return;
			}

			// 結果発表終了後
			if (now.CompareTo(resultEndAt) >= 0)
			{
				return;
			}

			// Windows: [gameStartAt, gameEndAt) is open. From gameEndAt up to resultEndAt, the
			// state is result when aggregated and aggregating otherwise.
			if (now.CompareTo(gameEndAt) < 0)
			{
				// 開催中
				targetAsset = IconDirPath + "RankingButton_open";
			}
			else if (ranking.isAggregated)
			{
				// 結果発表
				targetAsset = IconDirPath + "RankingButton_result";
			}
			else
			{
				// 集計中
				targetAsset = IconDirPath + "RankingButton_aggregate";
				// Captured by the click handler, so it reflects the state at the time InitButton
				// ran.
				inAggregate = true;
			}

			GameObject prefab = PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>(targetAsset, null);
			Button button = GameObjectUtil.InstantiateWith<Button>(prefab, this.transform, null);

			// A handler is attached only when instantiation returned a Button.
			if (button != null)
			{
				button.OnOneClick(() => {
					if (inAggregate)
					{
						var argument = new MatchTopScene.Argument
						{
							matchType = MatchCommon.MatchType.RankingMatch,
							eventId = null,
							rankingId = (uint)currentRankingMaster.id,
						};
						MatchTopScene.ChangeScene(argument);
					}
					else
					{
						RankingTopScene.ChangeScene(ranking.rankingId);
					}
				});
			}
		}
	}
}
