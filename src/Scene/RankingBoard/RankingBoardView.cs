/*
 * Drives a pooled scrolling list of RankingBoardItem rows plus a header with the player's own rank
 * and score. SetData stores the row array and sets the item count. When the player's own row is
 * present and the content is taller than the viewport, it scrolls toward that row. The pool then
 * calls OnShowItem, which is subscribed in Start, with an index into the stored array to fill each
 * shown row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GUI = Minerel.GUI;

namespace Minerel.Scene.RankingBoard 
{
    public class RankingBoardView : MonoBehaviour
    {
        [SerializeField, NotNull]
        RankNumber rankNumber = null;
        [SerializeField, NotNull]
        Text rankingScoreText = null;
        [SerializeField, NotNull]
        GUI.ScrollListPool scrollList = null;
        [SerializeField, NotNull]
        GameObject sourceItem = null;

        int firstRank;
        RankingBoardItem.Data[] itemDatas;

        void Start()
        {
            SerializeFieldTest.NotNullTest(this);

            scrollList.OnShow += OnShowItem;
            sourceItem.SetActive(false);
        }

        public void SetData(RankingBoardItem.Data[] itemDatas)
        {
            try
            {
                this.itemDatas = itemDatas;
                scrollList.SetItemCount(itemDatas == null ? 0 : itemDatas.Length);
                var scrollTargetIndex = Array.FindIndex(itemDatas, i => i.isOwn);
                // Scrolling only happens when a row marked isOwn exists. Otherwise the list keeps
                // its current position.
                if (scrollTargetIndex >= 0)
                {
                    var scroll = scrollList.GetComponent<ScrollRect>();
                    float contentSize = scroll.content.sizeDelta.y;
                    float viewportSize = scroll.viewport.sizeDelta.y;
                    if(contentSize > viewportSize)
                    {
                        float itemSize = sourceItem.GetComponent<RectTransform>().sizeDelta.y; 
                        // All rows are taken to be as tall as the source item. For example,
                        // 100-unit rows with the own row at index 7 target 700. The target is
                        // capped at the content height minus the viewport height so the list never
                        // scrolls past its end.
                        float scrollPosition = itemSize * scrollTargetIndex;
                        var contentPos = scroll.content.anchoredPosition;
                        contentPos.y = Mathf.Min(scrollPosition, contentSize- viewportSize);
                        scroll.content.anchoredPosition = contentPos;
                        scrollList.Reflesh();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void SetSelfData(int selfRank, int selfScore)
        {
            if (rankNumber)
            {
                rankNumber.SetNumber(selfRank);
            }
            if (rankingScoreText)
            {
                // Same rule as the row scores: zero or below shows "- ".
                rankingScoreText.text = selfScore <= 0 ? "- " : selfScore.ToString();
            }
        }

        void OnShowItem(int index, GameObject obj)
        {
            var item = obj.GetComponent<RankingBoardItem>();
            if (item)
            {
                // The index from the pool is used directly on itemDatas, so the item count set in
                // SetData must match this array's length.
                item.SetData(itemDatas[index]);
            }
        }
    }
}
