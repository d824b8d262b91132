/*
 * Turns a vertical ScrollRect into a paged carousel of stories with one page per item; the page
 * height is the content's VerticalLayoutGroup spacing. Each frame, Update derives the current page
 * from the content position and lets every item restyle itself by its distance from that page.
 * Unless the user is dragging, it also eases the content toward the page. A page change plays a
 * sound and raises OnStoryChanged, and clicking an item raises OnSelected with its index.
 * beforePage holds the last reported page, so each change is reported once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessPreparation
{
    [RequireComponent(typeof(ScrollRect))]
    public class StorySelectStoryList : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        private GameObject storyListItemOrigin;

        /// <summary>
        /// Fraction of the remaining distance to the page covered each frame. With 0.75, content at
        /// y 420 aimed at 300 moves to 330 in one frame.
        /// </summary>
        [SerializeField]
        private float elasticPower = 0.75f;

        [SerializeField]
        private string scrollSe;

        private ScrollRect scrollRect;

        public int CurrentPage
        {
            get { return currentPage; }
        }

        /// <summary>
        /// Stays -1 until pages are computed. It is also -1 when the list is empty, because
        /// clamping 0 to the range 0..-1 yields -1.
        /// </summary>
        private int currentPage = -1;

        private int beforePage = -1;

        private List<StorySelectStoryListItem> items = new List<StorySelectStoryListItem>();

        public Minerel.Model.SuccessStory CurrentStory
        {
            get
            {
                if (currentPage < 0 || currentPage >= items.Count)
                {
                    return null;
                }

                return items[currentPage].Story;
            }
        }

        private bool draging;

        private float spacing;

        public event Action OnStoryChanged;

        public event Action<int> OnSelected;

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            // Hiding the template first keeps it out of GetComponentsInChildren below, which skips
            // inactive objects by default.
            storyListItemOrigin.SetActive(false);

            foreach (var item in GetComponentsInChildren<StorySelectStoryListItem>())
            {
                if (!items.Contains(item))
                {
                    items.Add(item);
                }
            }
        }

        private void Update()
        {
            UpdateCurrentPage();
            UpdateContents();

            if (!draging)
            {
                UpdateScrollRect();
            }
        }

        public void SetStories(Minerel.Model.SuccessStory[] stories)
        {
            Clear();

            for (int i = 0, count = stories.Length; i < count; ++i)
            {
                // Clones of the hidden template are parented to the scroll content so the layout
                // group stacks them.
                var item = GameObjectUtil.InstantiateWith<StorySelectStoryListItem>(storyListItemOrigin, scrollRect.content);
                if (item)
                {
                    item.gameObject.SetActive(true);
                    item.SetStory(stories[i]);

                    //Caution: This variable is captured inside the following lambda expression, thus causing allocation.
                    int page = i;

                    item.OnClick += () =>
                    {
                        if (OnSelected != null)
                        {
                            OnSelected(page);
                        }
                    };

                    items.Add(item);
                }
            }

            // Recomputes the page for the new items without playing the sound or raising
            // OnStoryChanged.
            UpdateCurrentPage(true);
        }

        public void SetPage(int page)
        {
            // When the list is non-empty, a page of -1 clamps to 0, so callers can pass -1 for the
            // first story.
            page = Mathf.Clamp(page, 0, items.Count - 1);

            // Syncing beforePage makes the next UpdateCurrentPage see no change, so a jump made in
            // code raises no event and plays no sound.
            beforePage = currentPage = page;

            var position = scrollRect.content.anchoredPosition;
            // Uses the spacing cached by the last UpdateCurrentPage call; it is 0 before the first
            // call.
            position.y = page * spacing;
            scrollRect.content.anchoredPosition = position;
        }

        public void Clear()
        {
            foreach (var item in items)
            {
                GameObject.Destroy(item.gameObject);
            }

            items.Clear();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            draging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            draging = false;
        }

        private void UpdateCurrentPage(bool suppressEvent = false)
        {
            // Spacing is read again on each call, so the page height follows the layout group.
            spacing = scrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;

            // Zero spacing gives page 0 instead of dividing by zero. With spacing 300 and y 420,
            // raw is 1.4 and rounds to page 1.
            float raw = (spacing == 0)
                ? 0.0f
                : (scrollRect.content.anchoredPosition.y / spacing);
            currentPage = Mathf.Clamp(Mathf.RoundToInt(raw), 0, items.Count - 1);
            
            if (beforePage == currentPage)
            {
                return;
            }
            else
            {
                beforePage = currentPage;

                if (suppressEvent)
                {
                    //Suppress to call OnStoryChanged event;

                }
                else
                {
                    Minerel.Manager.AudioManager.I.PlaySe(this.scrollSe);
                    
                    if (OnStoryChanged != null)
                    {
                       OnStoryChanged(); 
                    }
                }
            }
        }

        private void UpdateScrollRect()
        {
            var position = scrollRect.content.anchoredPosition;
            position.y = Mathf.Lerp(position.y, currentPage * spacing, elasticPower);
            scrollRect.content.anchoredPosition = position;
        }

        private void UpdateContents()
        {
            var content = scrollRect.content;
            var position = content.anchoredPosition;

            for (int i = 0, count = items.Count; i < count; ++i)
            {
                // Signed distance of item i from the current scroll position. The item takes its
                // absolute value, so items above and below the page are styled alike.
                var value = position.y - i * spacing;
                items[i].UpdateState(value, i == currentPage);
            }
        }
    }
}
