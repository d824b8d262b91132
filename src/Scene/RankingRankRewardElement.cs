/*
 * Shows one rank reward tier: its rank range, an optional highlight for the player's tier, and
 * reward icons in a grid. Init sets the labels and the grid's item count and subscribes to the
 * parent scroll rect. From then on, CheckCulling creates the icons one per frame when the reward
 * area scrolls into the viewport and destroys them when it leaves. ShowIcons and HideIcons share
 * the icon list and the running coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Minerel.GUI;

namespace Minerel.Scene
{
	using Minerel.Model.Master;
	using UnityEngine;
	using UnityEngine.UI;

	public class RankingRankRewardElement : MonoBehaviour
	{
		/// <summary>
		/// The values index both highlightImage and orangeSprits, so those two arrays must keep the
		/// same order.
		/// </summary>
		private enum HighlightSpriteType
		{
			Frame = 0,
			TitleBg = 1,
		}

		[SerializeField, NotNull]
		private GameObject iconPrefab;

		[SerializeField, NotNull]
		private RectTransform rewardBase;

		[SerializeField, NotNull]
		private VirtualGridLayoutGroup virtualGridLayoutGroup;

		[SerializeField, NotNull]
		private Text upperRank;

		[SerializeField, NotNull]
		private Text lowerRank;

		[SerializeField, NotNull]
		private Sprite[] orangeSprits;

		[SerializeField, NotNull]
		private Image[] highlightImage;

		[SerializeField, NotNull]
		private Text rankCenterText;

		[SerializeField, NotNull]
		private Text upperRankUnitText;

		[SerializeField, NotNull]
		private Text lowerRankUnitText;

		[SerializeField, NotNull]
		private GameObject youIcon;

		private List<RankingRankReward.RankRewardData> rewardList;

		private List<GameObject> icons = new List<GameObject>();
		private Coroutine createIconsCoroutine;

		private RectTransform viewport;
		private bool shown;

		void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void Init(List<RankingRankReward.RankRewardData> rewardList, int upperRankNum, int lowerRankNum, bool isHighlight)
		{
			if (rewardList == null)
			{
				Debug.LogError("[RankingRankRewardElement] rewardList is null");
				return;
			}

			if (isHighlight)
			{
				try
				{
					highlightImage[(int)HighlightSpriteType.Frame].sprite = orangeSprits[ (int)HighlightSpriteType.Frame ];
					highlightImage[(int)HighlightSpriteType.TitleBg].sprite = orangeSprits[(int)HighlightSpriteType.TitleBg];

					youIcon.SetActive(true);
					SetHighlightTextColor(upperRank);
					SetHighlightTextColor(lowerRank);
					SetHighlightTextColor(rankCenterText);
					SetHighlightTextColor(upperRankUnitText);
					SetHighlightTextColor(lowerRankUnitText);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}

			try
			{
				virtualGridLayoutGroup.SetItemCount(rewardList.Count);
				this.rewardList = rewardList;

				upperRank.text = upperRankNum.ToString();
				lowerRank.text = lowerRankNum.ToString();
				// A single-rank tier such as 1–1 shows only the upper number.
				if (upperRankNum == lowerRankNum)
				{
					lowerRank.gameObject.SetActive(false);
					rankCenterText.gameObject.SetActive(false);
					lowerRankUnitText.gameObject.SetActive(false);
				}

				// A lower rank of 0 marks the open-ended last tier: the lower number and its unit
				// are hidden, but the center text stays visible.
				if (lowerRankNum == 0)
				{
					lowerRank.gameObject.SetActive(false);
					lowerRankUnitText.gameObject.SetActive(false);
				}							            
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			var scrollRect = GetComponentInParent<ScrollRect>();

			if (scrollRect)
			{
				viewport = scrollRect.viewport ? scrollRect.viewport : scrollRect.GetComponent<RectTransform>();

				// Removing the listener first keeps repeated Init calls from registering
				// CheckCulling more than once.
				scrollRect.onValueChanged.RemoveListener(CheckCulling);
				scrollRect.onValueChanged.AddListener(CheckCulling);
			}
		}

		public void ShowIcons()
		{
			// Clears any icons and any creation still running, so repeated calls never stack
			// duplicate icons.
			HideIcons();
			createIconsCoroutine = StartCoroutine(CreateIcons());
		}

		public void HideIcons()
		{
			if (createIconsCoroutine != null)
			{
				StopCoroutine(createIconsCoroutine);  
			}

			for (int i = 0, n = icons.Count; i < n; ++i)
			{
				Destroy(icons[i]);
			}

			icons.Clear();
		}

		IEnumerator CreateIcons()
		{
			if (rewardList == null)
			{
				yield break;
			}
			
			if (!iconPrefab || !rewardBase || !virtualGridLayoutGroup)
			{
				yield break;
			}

			// Icons are placed at the grid's computed positions, and rewardList is indexed by
			// position, which matches the item count set in Init.
			var positions = virtualGridLayoutGroup.GetPositions();
			if (positions == null)
			{
				yield break;
			}

			var anchor = new Vector2(0,1);
			// Icons anchor at the top-left corner and are moved 4 units right and 4 units down
			// from each grid slot.
			var offset = new Vector2(4,-4);

			for (int i = 0, size = positions.Length; i < size; ++i)
			{
				var rewardData = rewardList[i];

				if (rewardData == null)
				{
					Debug.LogError("[RankingRankRewardElement] rewardData is null");
					continue;
				}

				var reward = iconPrefab.InstantiateWith<GiftableObjectIcon>(rewardBase);

				if (!reward)
				{
					Debug.LogError("[RankingRankRewardElement] reward is null");
					continue;
				}

				reward.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				reward.gameObject.SetActive(true);
				reward.Set(rewardData.giftableType, rewardData.giftableId, rewardData.amount);

				var rectTransform = reward.GetComponent<RectTransform>();
				rectTransform.anchorMin = anchor;
				rectTransform.anchorMax = anchor;
				rectTransform.pivot = anchor;
				rectTransform.anchoredPosition = positions[i] + offset;

				icons.Add(reward.gameObject);
				// Creates one icon per frame to spread out the instantiation cost.
				yield return null;
			}
		}

		private void SetHighlightTextColor( Text targettext )
		{
			if (targettext == null)
			{
				return;
			}

			TextPreset targetTextPreset = targettext.GetComponentInChildren<TextPreset>();
			if( targetTextPreset != null )
			{
				targetTextPreset.fontColor = TextSetting.FontColor.White;
				targetTextPreset.outlineColor = TextSetting.EffectColor.Orange1;
				targetTextPreset.Refresh();
			}
		}

		private void CheckCulling(Vector2 _)
		{
			if (!viewport)
			{
				return;
			}

			// Maps the reward area's rect from its own local space into the viewport's local space
			// so that the two rects can be compared.
			var matrix = viewport.worldToLocalMatrix * rewardBase.localToWorldMatrix;
			var corners = rewardBase.rect;
			Rect localRect = default(Rect);

			localRect.max = matrix.MultiplyPoint3x4(corners.max);
			localRect.min = matrix.MultiplyPoint3x4(corners.min);

			var overlaps = viewport.rect.Overlaps(localRect);

			// Icons change only when visibility flips, so ongoing scrolling inside or outside the
			// viewport does no work.
			if (shown && !overlaps)
			{
				HideIcons();
			}
			else if (!shown && overlaps)
			{
				ShowIcons();
			}

			shown = overlaps;
		}
	}
}
