/*
 * Shows the ranking event's announcement images as swipeable pages, with a paginator and
 * left/right arrow buttons that follow the current page. Start runs four steps in order: it checks
 * every serialized reference, wires page-change and button handlers, loads images and builds one
 * scroll item per image, and then wires the drag hooks that fade the loading indicator. Each later
 * step returns early if any reference was missing, so a missing reference leaves the view empty.
 * Id must be set before SetScrollItems runs, because it builds the resource paths.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match
{
	/// <summary>
	/// ランキングマッチinformationViewのスクロールバー
	/// </summary>
	public class MatchRankingAnnouncementScrollRect : MonoBehaviour
	{
		// 予告画像最大数
		private const int announceMax = 100;

		// 予告スクロールのアイテムのプレハブパス
		private const string ScrollItemPrefabPath = "Prefabs/Match/RankingAnnouncementScrollItem";

		/// <summary>
		/// ランキングマッチ予告スクロールバーのオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject content = null;

		[SerializeField]
		private SwipePageViewController swipePageViewController = null;

		/// <summary>
		/// スクロールインジケータ数
		/// </summary>
		[SerializeField]
		private Paginator paginator = null;

		/// <summary>
		/// 左ボタンのオブジェクト
		/// </summary>
		[SerializeField]
		private Button leftButton = null;

		/// <summary>
		/// 右ボタンのオブジェクト
		/// </summary>
		[SerializeField]
		private Button rightButton = null;

		/// <summary>
		/// ぐるぐる
		/// </summary>
		[SerializeField]
		private CanvasGroup canvasGroup = null;

		/// <summary>
		/// ランキングイベントID
		/// </summary>
		public uint Id { get; set; }

		/// <summary>
		/// 各オブジェクトのインスタンス化が成功しているかどうか
		/// </summary>
		private bool isObjectsNotNull;

		/// <summary>
		/// 予告画像のスクロールバーの枚数
		/// </summary>
		private int itemMax;

		/// <summary>
		/// 前のページのページ数
		/// </summary>
		private int previousPage;

		/// <summary>
		/// The order matters: the other three steps depend on isObjectsNotNull, which the check
		/// sets first.
		/// </summary>
		private void Start()
		{
			CheckObjectInstance();
			RegisterEventHandler();
			SetScrollItems();
			SetSlideButton();
		}

		/// <summary>
		/// Only the first missing reference is logged, because the else-if chain stops at the first
		/// null.
		/// </summary>
		private void CheckObjectInstance()
		{
			if (content == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] content is null.");
				isObjectsNotNull = false;
			}
			else if (swipePageViewController == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] swipePageViewController is null.");
				isObjectsNotNull = false;
			}
			else if (paginator == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] paginator is null.");
				isObjectsNotNull = false;
			}
			else if (leftButton == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] leftButton is null.");
				isObjectsNotNull = false;
			}
			else if (rightButton == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] rightButton is null.");
				isObjectsNotNull = false;
			}
			else if (canvasGroup == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect] canvasGroup is null.");
				isObjectsNotNull = false;
			}
			else
			{
				isObjectsNotNull = true;
			}
		}

		private void RegisterEventHandler()
		{
			if (!isObjectsNotNull)
			{
				return;
			}

			// Swipes and button presses both end up here, so the paginator and arrows stay in step
			// with the real page.
			swipePageViewController.onChangePage = (int page) =>
			{
				paginator.SetPage(page);
				SetArrowEnable(page);
			};

			leftButton.OnOneClick(() =>
			{
				if (swipePageViewController.Page > 0)
				{
					swipePageViewController.Page -= 1;
				}
			});

			rightButton.OnOneClick(() =>
			{
				// The right button is capped by itemMax, the number of loaded textures, not by the
				// number of grid children.
				if (swipePageViewController.Page < itemMax - 1)
				{
					swipePageViewController.Page += 1;
				}
			});
		}

		private void SetSlideButton()
		{
			if (!isObjectsNotNull)
			{
				return;
			}

			// The canvas group is hidden while the user drags and shown again when the page
			// animation finishes.
			swipePageViewController.onBeginDrag = () =>
			{
				canvasGroup.alpha = 0;
			};

			swipePageViewController.onAnimationEnd = () =>
			{
				canvasGroup.alpha = 1;
			};
		}

		private void SetArrowEnable(int page)
		{
			if (!isObjectsNotNull)
			{
				return;
			}

			// arrowLeftAnimator holds the right button's animator and arrowRightAnimator the
			// left's, so the names are crossed.
			Animator arrowLeftAnimator = rightButton.GetComponentInChildren<Animator>(true);
			Animator arrowRightAnimator = leftButton.GetComponentInChildren<Animator>(true);
			if (arrowLeftAnimator == null || arrowRightAnimator == null)
			{
				Debug.LogError("[MatchRankingAnnouncementScrollRect.SetArrowEnable] animator not found.");
			}
			else
			{
				// When moving forward, the right button's animation takes the left one's time, and
				// the other way round otherwise, so both arrows keep the same phase. previousPage
				// starts at 0.
				if (page > previousPage)
				{
					arrowLeftAnimator.SetTime(arrowRightAnimator.GetTime());
				}
				else
				{
					arrowRightAnimator.SetTime(arrowLeftAnimator.GetTime());
				}

				previousPage = page;
			}

			bool leftButtonEnable = true;
			bool rightButtonEnable = true;
			if (page == 0)
			{
				leftButtonEnable = false;
			}

			// The last page is taken from the grid's child count. With 3 children, the right arrow
			// hides on page 2.
			if (page == swipePageViewController.CachedGrid.transform.childCount - 1)
			{
				rightButtonEnable = false;
			}

			leftButton.gameObject.SetActive(leftButtonEnable);
			rightButton.gameObject.SetActive(rightButtonEnable);
		}

		/// <summary>
		/// スクロールのコンテンツを設定
		/// </summary>
		public void SetScrollItems()
		{
			if (!isObjectsNotNull)
			{
				return;
			}

			List<Texture2D> texture2Ds = new List<Texture2D>();
			// With i starting at 1 and stopping below 100, at most 99 images load. Loading stops
			// at the first missing number, so a gap ends the list.
			for (int i = 1; i < announceMax; i++)
			{
				// With Id 12 and i 3, this gives "RankingMatch/000012/pre_announcement/03_CP".
				string path = string.Format("RankingMatch/{0:D6}/pre_announcement/{1:D2}_CP", Id, i);
				Texture2D texture2D = ResourceManager.I.LoadObject<Texture2D>(path);
				if (texture2D == null)
				{
					break;
				}

				texture2Ds.Add(texture2D);
			}

			if (texture2Ds.Count > 0)
			{
				foreach (Texture2D texture2D in texture2Ds)
				{
					GameObject prefab = ResourceManager.I.LoadObject<GameObject>(ScrollItemPrefabPath);
					if (prefab == null)
					{
						Debug.LogError("[MatchRankingAnnouncementScrollRect.SetScrollItem] prefab loading failure.");
						// A failed item is skipped, but its texture is still counted in itemMax.
						continue;
					}

					// コンテンツをスクロールビューにAdd
					var scrollItem = GameObjectUtil.Instantiate(prefab, content.transform);
					if (scrollItem == null)
					{
						Debug.LogError("[MatchRankingAnnouncementScrollRect.SetScrollItem] prefab instantiating failure.");
						continue;
					}

					// コンテンツをTexture2Dで差し替え
					var rawImage = scrollItem.GetComponent<RawImage>();
					if (rawImage == null)
					{
						Debug.LogError("[MatchRankingAnnouncementScrollRect.SetScrollItem] raw image object not found.");
						continue;
					}

					rawImage.texture = texture2D;
				}
			}

			// With no images, itemMax is 0 and the paginator gets zero nodes.
			itemMax = texture2Ds.Count;
			paginator.AddNode(itemMax);
			paginator.SetPage(0);
			SetArrowEnable(0);
		}
	}
}
