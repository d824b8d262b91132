/*
 * Virtualised scroll list that keeps only enough copies of one template to cover the viewport and
 * moves them along one axis as the user scrolls. Callers set the item count and handle OnShow,
 * which passes an index and the object now drawing it; each update sizes the content, picks the
 * visible index window from the scroll offset and hands out pooled copies by index modulo pool
 * size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollListPool : MonoBehaviour
    {
        private enum Direction
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Horizontal lists anchor at the left edge and vertical ones at the top, so positions grow
        /// rightward or downward from index 0.
        /// </summary>
        private static readonly Vector2 HorizontalAnchor = new Vector2(0, 0.5f);
        private static readonly Vector2 VerticalAnchor = new Vector2(0.5f, 1);

        [SerializeField]
        Direction direction = default;

        [SerializeField]
        RectTransform itemSource = default;
        
        private ScrollRect scrollRect;
        /// <summary>
        /// The pool only grows; showingItems maps each index to the copy drawing it, or to null
        /// when that index is off screen.
        /// </summary>
        private List<RectTransform> items = new List<RectTransform>();
        private RectTransform[] showingItems;
        
        public int ItemCount { get; private set; }
        
        public event Action<int, GameObject> OnShow;

        void Awake()
        {
            // Every scroll movement recomputes which indices are visible.
            GetComponent<ScrollRect>().onValueChanged.AddListener((pos) => UpdateContent());
        }

        public void SetItemCount(int count)
        {
            if (ItemCount != count)
            {
                ItemCount = count;
                // A changed count deactivates every pooled copy so none lingers past the new end,
                // while an unchanged count keeps them and only refreshes.
                showingItems = count <= 0 ? null : new RectTransform[count];

                for (int i = 0, end = items.Count; i < end; i++)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
            Reflesh();
        }

        public void Reflesh(bool clear = true)
        {
            if (clear && scrollRect)
            {
                scrollRect.content.anchoredPosition = Vector2.zero;
            }

            // Clearing forgets every assignment, so the next update fires OnShow for all visible
            // indices even when the same copy stays.
            if (clear && showingItems != null)
            {
                for (int i = 0; i < showingItems.Length; i++)
                {
                    showingItems[i] = null;
                }
            }
            
            UpdateContent();
        }

        private void UpdateContent()
        {
            if (showingItems == null)
            {
                return;
            }

            // The ScrollRect is found on the first update, which also anchors its content to match
            // the direction.
            if (!scrollRect)
            {
                scrollRect = GetComponent<ScrollRect>();
                SetAnchorTo(scrollRect.content);
            }
            
            if (direction == Direction.Horizontal)
                UpdateContentHorizontal();
            else
                UpdateContentVertical();
        }

        private void UpdateContentHorizontal()
        {
            var content = scrollRect.content;
            var rect = scrollRect.viewport.rect;
            var size = itemSource.sizeDelta;

            content.sizeDelta = new Vector2(size.x * ItemCount, rect.height);
            var pos = content.anchoredPosition;

            // One extra copy covers partly visible items at both edges; a 500-wide viewport with
            // 100-wide items gives 6, and an offset of -250 starts at index 2, showing indices 2
            // to 7.
            var showCount = Mathf.CeilToInt(rect.width / size.x) + 1;
            // With fewer items than showCount the upper bound goes negative, and the window still
            // spans every index.
            var showStart = Mathf.Clamp(Mathf.FloorToInt(-pos.x / size.x), 0, ItemCount - showCount);

            for (int i = items.Count; i < showCount; i++)
            {
                var item = Instantiate(itemSource, content, false);
                SetAnchorTo(item);
                items.Add(item);
            }

            for (int i = 0; i < ItemCount; i++)
            {
                if (i < showStart || i >= showStart + showCount)
                {
                    showingItems[i] = null;
                    continue;
                }

                // Visible indices are contiguous and no more than the pool size, so the modulo
                // never gives one copy to two visible indices.
                var item = items[i % items.Count];
                // OnShow fires only when an index gets a different copy, not on every scroll
                // event.
                if (showingItems[i] != item)
                {
                    showingItems[i] = item;
                    item.gameObject.SetActive(true);
                    item.anchoredPosition = new Vector2(size.x * i, 0);
                    OnShow?.Invoke(i, item.gameObject);
                }
            }
        }

        private void UpdateContentVertical()
        {
            var content = scrollRect.content;
            var rect = scrollRect.viewport.rect;
            var size = itemSource.sizeDelta;

            content.sizeDelta = new Vector2(rect.width, size.y * ItemCount);
            var pos = content.anchoredPosition;

            var showCount = Mathf.CeilToInt(rect.height / size.y) + 1;
            // The content moves up as the list scrolls down, so a positive y offset maps to later
            // indices.
            var showStart = Mathf.Clamp(Mathf.FloorToInt(pos.y / size.y), 0, ItemCount - showCount);

            for (int i = items.Count; i < showCount; i++)
            {
                var item = Instantiate(itemSource, content, false);
                SetAnchorTo(item);
                items.Add(item);
            }

            for (int i = 0; i < ItemCount; i++)
            {
                if (i < showStart || i >= showStart + showCount)
                {
                    showingItems[i] = null;
                    continue;
                }

                var item = items[i % items.Count];
                if (showingItems[i] != item)
                {
                    showingItems[i] = item;
                    item.gameObject.SetActive(true);
                    item.anchoredPosition = new Vector2(0, -size.y * i);
                    OnShow?.Invoke(i, item.gameObject);
                }
            }
        }
        
        private void SetAnchorTo(RectTransform rect)
        {
            var anchor = direction == Direction.Horizontal ? HorizontalAnchor : VerticalAnchor;
            rect.anchorMin = anchor;
            rect.anchorMax = anchor;
            rect.pivot = anchor;
        }
    }
}
