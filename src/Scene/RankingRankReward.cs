/*
 * Builds the rank reward list for a ranking. SetRewardData reads reward sheets in order and turns
 * each one into a tier of rewards with its rank range. InitContent must come after it: it creates
 * one element per tier, highlights the tier holding the player's rank during the result term, and
 * scrolls that tier into view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class RankingRankReward : MonoBehaviour
	{
		public class RankRewardData
		{
			public string giftableType;
			public int giftableId;
			public int amount;
		}

		public class RankRewardRankData
		{
			public int upperRank;
			public int lowerRank;
		}

		[SerializeField, NotNull]
		private GameObject content;

		[SerializeField, NotNull]
		private GameObject rewardElement;

		/// <summary>
		/// Both dictionaries are keyed by tier index from 0, in the order the sheets are returned,
		/// and InitContent reads them with the same indices.
		/// </summary>
		private Dictionary<int, List<RankRewardData>> rewardDataDict = new Dictionary<int, List<RankRewardData>>();
		private Dictionary<int, RankRewardRankData> rewardRankDataDict = new Dictionary<int, RankRewardRankData>();

		void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void SetRewardData(uint rankingId)
		{
			IEnumerable<RankingRankRewardSheet> rankingRankRewardSheets = Minerel.Manager.Master.RankingRankRewardSheet.GetByRankingId((int)rankingId);
			int elementCount = 0;
		
			foreach (RankingRankRewardSheet rankRewardSheet in rankingRankRewardSheets)
			{
				IEnumerable<RankingRankRewardContent> rankRewardContents =
					Minerel.Manager.Master.RankingRankRewardContent.GetBySheetId(rankRewardSheet.id);

				if (elementCount > 0)
				{
					// Each tier's lower rank is set only when the next sheet is read, as that
					// sheet's start minus one; sheets starting at 1, 4 and 11 give 1–3, 4–10 and
					// 11 onward. This relies on the sheets arriving in ascending rank order.
					rewardRankDataDict[elementCount - 1].lowerRank = rankRewardSheet.rankingNumber - 1;
				}

				List<RankRewardData> rankRewards = new List<RankRewardData>();
				foreach (RankingRankRewardContent content in rankRewardContents)
				{
					RankRewardData rankReward = new RankRewardData();
					rankReward.giftableType = content.giftableType;
					rankReward.giftableId = content.giftableId;
					rankReward.amount = content.amount;

					rankRewards.Add(rankReward);
				}

				rewardDataDict.Add(elementCount, rankRewards);

				RankRewardRankData rankRewardRankData = new RankRewardRankData();
				rankRewardRankData.upperRank = rankRewardSheet.rankingNumber;
				// Zero stays only on the last tier, since no later sheet overwrites it.
				rankRewardRankData.lowerRank = 0;
				rewardRankDataDict.Add(elementCount, rankRewardRankData);

				elementCount++;
			}
		}

		public void InitContent(int myRank, bool isResultTerm)
		{
			int rewardCount = rewardDataDict.Count;

			if (rewardCount <= 0)
			{
				Debug.LogError("[RankingRankReward] rewardCount <= 0");
				return;
			}

			// Both dictionaries are filled together, so a mismatch means the data is inconsistent
			// and nothing is built.
			if (rewardCount != rewardRankDataDict.Count)
			{
				Debug.LogError("[RankingRankReward] reward count is defferent");
				return;
			}

			if (content == null)
			{
				return;
			}

			RankingRankRewardElement targetElement = null;

			for (int i = 0; i < rewardCount; ++i)
			{
				// Elements are created under content from the shared template; the template itself
				// is not used as a row.
				RankingRankRewardElement element = rewardElement.InstantiateWith<RankingRankRewardElement>(content.transform);

				if (element != null)
				{
					// The last tier has lowerRank 0, read as open-ended, so any rank from its
					// upperRank on is highlighted there.
					bool isHighlight = isResultTerm
						&& myRank >= rewardRankDataDict[i].upperRank
						&& (rewardRankDataDict[i].lowerRank == 0 || myRank <= rewardRankDataDict[i].lowerRank);
					element.gameObject.SetActive(true);
					element.Init(rewardDataDict[i], rewardRankDataDict[i].upperRank, rewardRankDataDict[i].lowerRank, isHighlight);

					if (isHighlight)
					{
						// If several tiers match, the last one wins as the scroll target.
						targetElement = element;
					}
				}
				else
				{
					Debug.LogError("[RankingPointReward] element is null");
				}
			}

			if (targetElement)
			{
				ScrollRect scrollRect = content.GetComponentInParent<ScrollRect>();
				if (scrollRect != null && scrollRect.content != null)
				{
					// Forces layout at once so that the content size and the element positions
					// read below are current for this frame.
					LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);

					float contentHeight = scrollRect.content.sizeDelta.y;
					float viewportHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;

					if (contentHeight > viewportHeight)
					{
						// Rows sit at negative y down from the content's top, so negating gives
						// the scroll offset; for example, a row at -600 gives 600, clamped to
						// content height minus viewport height.
						float scrollPosition = -targetElement.GetComponent<RectTransform>().anchoredPosition.y;
						Vector2 contentPosition = scrollRect.content.anchoredPosition;
						contentPosition.y = Mathf.Min(scrollPosition, contentHeight - viewportHeight);
						scrollRect.content.anchoredPosition = contentPosition;
					}
				}
			}
		}
	}
}
