/*
 * Builds one indicator node per page under a grid layout. It highlights the node whose index
 * equals the SwipePageViewController's Page, and widens an optional background to fit the nodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using UniRx;

namespace Minerel.GUI {
	[RequireComponent(typeof(GridLayoutGroup))]
	[RequireComponent(typeof(ContentSizeFitter))]
	public class Paginator : MonoBehaviour {
		[SerializeField]
		private GameObject paginatorPrefab;
		[SerializeField]
		private RectTransform background;
		[SerializeField]
		private int backgroundPadding;
		[SerializeField]
		private SwipePageViewController swipePageViewController;
		private RectTransform rectTransform;

		// Use this for initialization
		public void Awake() {
			rectTransform = GetComponent<RectTransform>();
			if (swipePageViewController == null) {
				swipePageViewController = GetComponentInParent<SwipePageViewController>();
			}
			// Polls Page every frame and calls SetPage on each change. AddTo ties the subscription
			// to this object's lifetime.
			swipePageViewController.ObserveEveryValueChanged(controller => controller.Page)
				.Subscribe(page => {
					SetPage(page);
				}).AddTo(this);
		}
		public void AddNode(int num) {
			// Clears existing children through GameObjectUtil.DestroyChild before num new nodes
			// are added.
			DeleteAllNode();
			for (var i = 0; i < num; ++i) {
				var go = Instantiate(paginatorPrefab);
				go.transform.SetParent(transform, false);
			}
			if (background != null) {
				StartCoroutine(SetBackgroundSize());
			}
		}
		// 子ノードを全て削除する
		private void DeleteAllNode() {
			GameObjectUtil.DestroyChild(transform);
		}
		public void SetPage(int page) {
			// アクティブ・非アクティブ
			var activeSp = ResourceManager.I.LoadObject<Sprite>("UI/MyPage/Player/com_chkbox_s_002");
			var nonActiveSp = ResourceManager.I.LoadObject<Sprite>("UI/MyPage/Player/com_chkbox_s_001");
			var images = GetComponentsInChildren<Image>();
			for (var i = 0; i < images.Length; i++) {
				// Only the image at index page gets the active sprite. A page outside the range
				// leaves every image inactive.
				images[i].sprite = i == page ? activeSp : nonActiveSp;
			}
		}
		private IEnumerator SetBackgroundSize() {
			// Waits for the frame's layout so the ContentSizeFitter has sized this rect. For
			// example, width 300 and padding 10 give a 320-wide background, with its height
			// unchanged.
			yield return new WaitForEndOfFrame();
			// 一旦生成させてからrectを参照する
			background.sizeDelta = new Vector2(rectTransform.sizeDelta.x + backgroundPadding * 2, background.sizeDelta.y);
		}
	}
}
