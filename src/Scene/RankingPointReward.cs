/*
 * Fills a pooled scroll list with point rewards for one ranking and scrolls to the first reward
 * not yet earned. SetRewardData builds the row data and sets the item count. The pool then calls
 * OnShow for each visible row, which passes that row's data to its batch component.
 */
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class RankingPointReward : MonoBehaviour
	{
		[SerializeField, NotNull]
		private ScrollListPool scrollList;
		[SerializeField, NotNull]
		private GameObject rewardItemSource;
		
		private RankingPointRewardElementBatch.Data[] rewardDatas;

		private void Awake()
		{
			SerializeFieldTest.NotNullTest(this);

			// Rows are filled lazily through this callback, which reads rewardDatas, so it must be
			// set before any row is shown.
			scrollList.OnShow += OnShow;
			rewardItemSource.SetActive(false);
		}

		public void SetRewardData(uint rankingId, int totalScore)
		{
			try
			{
				// A reward counts as acquired once the total score reaches its required points,
				// inclusive.
				rewardDatas = Minerel.Manager.Master.RankingPointReward.GetByRankingId((int)rankingId)
					.Select((Model.Master.RankingPointReward r) =>
						new RankingPointRewardElementBatch.Data
						{
							giftableType = r.giftableType,
							giftableId = r.giftableId,
							quantity = r.quantity,
							name = (r.title),
							requiredPoint = r.requireTotalRankingPoint,
							acquired = totalScore >= r.requireTotalRankingPoint
						}).ToArray();

				scrollList.SetItemCount(rewardDatas.Length);

				// Gives -1 when every reward is acquired, and then no scroll is applied.
				int scrollTarget = System.Array.FindIndex(rewardDatas,(data) => !data.acquired);

				if (0 <= scrollTarget)
				{
					var scrollRect = scrollList.GetComponent<ScrollRect>();
					float contentHeight = scrollRect.content.sizeDelta.y;
					float viewportSizeY = scrollRect.GetComponent<RectTransform>().sizeDelta.y;

					if (viewportSizeY < contentHeight)
					{
						float itemSize = rewardItemSource.GetComponent<RectTransform>().sizeDelta.y;
						float scrollPosition = itemSize * scrollTarget;
						Vector2 anchoredPos = scrollRect.content.anchoredPosition;
						// Clamped so the list never scrolls past its end; for example, items of
						// 100 with target 5 give 500, but content 1200 in a viewport of 800 caps
						// it at 400.
						anchoredPos.y = Mathf.Min(scrollPosition,contentHeight - viewportSizeY);
						scrollRect.content.anchoredPosition = anchoredPos;
						// Refreshes with clear false so that rows already shown are reused for the
						// new position.
						scrollList.Reflesh(clear:false);
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}

		private void OnShow(int index, GameObject itemObject)
		{
			var item = itemObject.GetComponent<RankingPointRewardElementBatch>();

			if (item)
			{
				item.SetData(rewardDatas[index]);
			}
		}
	}
}
