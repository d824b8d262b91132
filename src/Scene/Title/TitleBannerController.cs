/*
 * Builds a swipeable banner carousel from a title model. SetBanner turns each model banner into a
 * TitleBannerInfo with a 1-based id, a link and an image URL. A coroutine then clears the swipe
 * view, waits for the end of the frame, instantiates one prefab per banner and sizes the
 * paginator. The next and previous buttons move the page within 0..count-1 and do nothing until
 * banners exist.
 */
using Minerel.GUI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Tutorial;

namespace Minerel.Scene.Title
{
	public class TitleBannerController : MonoBehaviour
	{
		[SerializeField]
		private GameObject contentsRootObject;

		[SerializeField]
		private GameObject bannerPrefab;

		[SerializeField]
		private GUI.SwipePageViewController swipePageViewController;
		[SerializeField]
		private GUI.Paginator paginator;
		[SerializeField]
		private Button nextPageButton;
		[SerializeField]
		private Button prevPageButton;

		private List<TitleBannerInfo> bannerInfo;

		// Use this for initialization
		void Start()
		{
			nextPageButton.OnOneClick(() =>
			{
				if(bannerInfo == null) return;
				// The page is capped at the last banner index; 3 banners allow pages 0 to 2.
				if (swipePageViewController.Page < bannerInfo.Count - 1)
				{
					swipePageViewController.Page++;
				}
			});
			prevPageButton.OnOneClick(() =>
			{
				if (bannerInfo == null) return;
				if (swipePageViewController.Page > 0)
				{
					swipePageViewController.Page--;
				}
			});
		}

		public void SetBanner(Model.TitleModel titleModel)
		{
			if (bannerInfo != null)
			{
				bannerInfo.Clear();
				bannerInfo = null;
			}

			List<TitleBannerInfo> list = new List<TitleBannerInfo>();
			int id = 1;
			foreach (var title in titleModel.titleBanners)
			{
				TitleBannerInfo info = new TitleBannerInfo();
				info.id = id;
				info.actionScheme = title.link;
				// "_m.png" is appended to the model's image path before it goes through
				// GameDefine.BannerUrl.
				info.iconResourcePath = GameDefine.BannerUrl(title.imagePath + "_m.png");
				id++;
				list.Add(info);
			}

			// An empty model leaves bannerInfo null, so no nodes are rebuilt and both page buttons
			// stay inert.
			if (list.Count > 0)
			{
				bannerInfo = list;
			}

			if (bannerInfo != null && bannerInfo.Count > 0)
			{
				StartCoroutine(AddNodes());
			}
		}

		private IEnumerator AddNodes()
		{
			swipePageViewController.DeleteAllNode();

			yield return new WaitForEndOfFrame();

			foreach (TitleBannerInfo banner in bannerInfo)
			{
				var obj = Instantiate(bannerPrefab);
				if (obj != null)
				{
					var item = obj.GetComponent<TitleBannerItem>();

					obj.SetActive(true);
					if (item != null)
					{
						item.Set(banner);
					}
					swipePageViewController.AddNode(obj);
				}
			}
			// The paginator gets the banner count and starts at the first page.
			paginator.AddNode(bannerInfo.Count);
			paginator.SetPage(0);
		}

		public void Show()
		{
			contentsRootObject.SetActive(true);
		}

		public void Hide()
		{
			contentsRootObject.SetActive(false);
		}
	}

}
