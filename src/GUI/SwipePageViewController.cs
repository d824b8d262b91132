/*
 * Turns a horizontal grid scroll view into a pager that snaps one cell per page. On release the
 * drag is stopped and the content offset plus swipe direction give a target page; SetPage stores
 * start and target positions, and LateUpdate eases the content along the curve over
 * pageTransitionTime, committing pageIndex only when the animation ends. Grid padding is
 * recomputed on size changes to center one cell, and an optional timer advances pages in a loop.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace Minerel.GUI {
    using System.Linq;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [RequireComponent(typeof(ScrollRect))]
	public class SwipePageViewController : GridViewController, IBeginDragHandler, IEndDragHandler
	{
		/// <summary>
		/// ドラッグ開始時に実行されるハンドラ
		/// </summary>
		public Action onBeginDrag;

		/// <summary>
		/// アニメーション終了時に実行されるハンドラ
		/// </summary>
		public Action onAnimationEnd;

		[SerializeField]
		float pageTransitionTime = 0.2f;

		[SerializeField]
		AnimationCurve easingCurve;

		[SerializeField]
		float pageChangeThreshold = 5f;

		[SerializeField]
		bool autoSwipePage = false;

		[SerializeField]
		float autoSwipeTime = 5f;

		/// <summary>
		/// Seconds into the current page animation, and since the last automatic swipe.
		/// </summary>
		private float pageTransitionElapsed;
		private float autoTransitionElapsed;

		private bool isAnimating;

		private Vector2 destPosition;
		private Vector2 initialPosition;
		private Rect currentViewRect;

		/// <summary>
		/// Target page during animation; copied into pageIndex when LateUpdate finishes.
		/// </summary>
		private int nextPageIndex;

		private int pageIndex;
		public int Page
		{
			get { return pageIndex; }
			// onChangePage fires only for a different index, but SetPage animates even for the
			// same page, which re-snaps the content.
			set
			{
				if(pageIndex != value)
				{
					//要求がある場合のみ
					if(onChangePage != null)
					{
						onChangePage(value);
					}
				}
				SetPage(value);
			}
		}

		/// <summary>
		/// ページ切替時に実行されるハンドラ
		/// </summary>
		public Action<int> onChangePage;

		/// <summary>
		/// アニメーション中フラグ
		/// </summary>
		public bool IsAnimating
		{
			get { return isAnimating; }
			// onAnimationEnd fires only on a true-to-false change, including a drag interrupting
			// an animation.
			set {
				if(isAnimating && value == false && onAnimationEnd != null)
				{
					onAnimationEnd();
				}
				isAnimating = value;
			}
		}
		
		public override void Awake()
		{
			base.Awake();
			
			if(CachedScrollRect != null)
			{
				CachedScrollRect.movementType = ScrollRect.MovementType.Clamped;
			}
		}

		void Update()
		{
			var rect = CachedRect.rect;
			if(rect.width != currentViewRect.width || CachedRect.rect.height != currentViewRect.height)
			{
				UpdateView();
			}
			
			UpdateAutoSwipe();
		}

		void LateUpdate()
		{
			if(IsAnimating)
			{
				this.pageTransitionElapsed += Time.deltaTime;
				// After the duration the content is set exactly to the target instead of sampling
				// the curve.
				if(this.pageTransitionTime < this.pageTransitionElapsed)
				{
					//終了
					CachedScrollRect.content.anchoredPosition = destPosition;
					this.IsAnimating = false;
					this.pageIndex = nextPageIndex;
					return;
				}
				Vector2 pos = initialPosition + (destPosition - initialPosition) * easingCurve.Evaluate(pageTransitionElapsed / pageTransitionTime);
				CachedScrollRect.content.anchoredPosition = pos;
			}
		}

		protected override void UpdateView()
		{
			base.UpdateView();
			UpdateViewPadding();
		}

		private void UpdateViewPadding()
		{
			this.currentViewRect = CachedRect.rect;
			GridLayoutGroup grid = CachedGrid;
			// Centers one cell: a 400-wide view with a 300-wide cell gives 50 on each side.
			int xPadding = Mathf.RoundToInt((currentViewRect.width - grid.cellSize.x)/2f);
			int yPadding = Mathf.RoundToInt((currentViewRect.height - grid.cellSize.y)/2f);
			grid.padding = new RectOffset(xPadding, xPadding, yPadding, yPadding);
		}

		private void UpdateAutoSwipe()
		{
			if (autoSwipePage == false)
				return;

			if (nodeInstanceList.Count < 1)
				return;

			if (autoSwipeTime <= 0)
				return;

			autoTransitionElapsed += Time.deltaTime;
			// Resets the timer and advances one page, wrapping after the last node: with 3 nodes
			// pages run 0, 1, 2, 0.
			if (autoTransitionElapsed > autoSwipeTime)
			{
				autoTransitionElapsed = 0;

				// ページの更新
				this.Page = (this.Page + 1) % nodeInstanceList.Count;
			}
			
		}

		#region IBeginDragHandler implementation
		public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			this.IsAnimating = false;
			if(this.onBeginDrag != null)
			{
				this.onBeginDrag();
			}
		}
		#endregion

		#region IEndDragHandler implementation

		public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
			GridLayoutGroup grid = CachedGrid;

			// Pages sit at negative x offsets one cell plus spacing apart; e.g. cell 300, spacing
			// 20 and offset -650 round to page 2.
			float pageDistance = -(grid.cellSize.x + grid.spacing.x);
			int pageNo;

			CachedScrollRect.StopMovement();
			Vector2 currentPosition = CachedScrollRect.content.anchoredPosition;
			pageNo = Mathf.RoundToInt(currentPosition.x/pageDistance);
			if(CanMovePage(eventData))
			{
				// A qualifying swipe moves one page against the drag direction: dragging left
				// (negative delta) adds one.
				pageNo += (int)Mathf.Sign(-eventData.delta.x);
			}
			this.ValidatePageIndex(ref pageNo);
			CachedScrollRect.content.anchoredPosition += new Vector2(eventData.delta.x, 0);
			this.Page = pageNo;
		}

		private bool CanMovePage(PointerEventData eventData)
		{
			// The sine of the drag angle is the vertical share, so this accepts drags within 45
			// degrees of horizontal whose x delta exceeds pageChangeThreshold.
			float angle = Mathf.Atan2(eventData.delta.y, eventData.delta.x);
			float xSign = Mathf.Sin(angle);
			return Mathf.Abs(xSign) <= Mathf.Abs(Mathf.Sin(Mathf.PI/4f))
                && Mathf.Abs(eventData.delta.x) > pageChangeThreshold;
		}

		private void ValidatePageIndex(ref int index)
		{
			if(index < 0)
			{
				index = 0;
			} else if(index > CachedGrid.transform.childCount-1)
			{
				index = CachedGrid.transform.childCount-1;
			}
		}

		public void SetPage(int pageNo)
		{
			GridLayoutGroup grid = CachedGrid;
			float pageDistance = -(grid.cellSize.x + grid.spacing.x);
			
			if(this.pageIndex < 0)
			{
				this.pageIndex = 0;
			} else if(this.pageIndex > grid.transform.childCount-1)
			{
				this.pageIndex = grid.transform.childCount-1;
			}
			
			this.nextPageIndex = pageNo;
			float destXPos = pageNo*pageDistance;
			this.destPosition = new Vector2(destXPos, CachedScrollRect.content.anchoredPosition.y);
			this.initialPosition = CachedScrollRect.content.anchoredPosition;
			this.IsAnimating = true;
			this.pageTransitionElapsed = 0;
		}

		#endregion
	}
}
