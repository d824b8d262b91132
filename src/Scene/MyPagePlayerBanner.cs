/*
 * Fills a swipeable banner carousel and its paginator from the player's my page banner data,
 * rebuilding both whenever that data changes. Each banner image loads from its URL in its own
 * coroutine, and a tapped banner's link decides where to go: a web page, help content, or another
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Dialog;

namespace Minerel.Scene
{
 public class MyPagePlayerBanner : MonoBehaviour
 {
  [SerializeField] private GameObject nodePrefab;
  [SerializeField] private SwipePageViewController bannerController;
  [SerializeField] private Paginator paginator;

  private bool isInitialized;
  private Transform activePageIcon;

  // Use this for initialization
  private void Start()
  {
   // Checked every frame; DistinctUntilChanged lets a rebuild start only when the banner data
   // differs from the last value seen.
   this.UpdateAsObservable()
    .Where(_ => !Player.MypageBanner.IsNull())
    .Select(_ => Player.MypageBanner.Get)
    .DistinctUntilChanged()
    .Subscribe(a => StartCoroutine(AddNodes(a.mypageBanners)));
  }

  private System.Collections.IEnumerator AddNodes(List<MypageBanner> banners)
  {
   yield return new WaitForEndOfFrame();
   bannerController.DeleteAllNode();

   GameObjectUtil.DestroyChild(this.transform);
   bannerController.OnNodeButtonClicked = (string a) =>
   {
    // Node ids are the banner indices as strings, set in the loop below, so parsing one back gives
    // the tapped banner.
    var banner = banners[int.Parse(a)];
    if (banner == null || banner.link == null) return;

    if (banner.link.StartsWith("http"))
    {
     Application.OpenURL(banner.link);
    }
    else if (banner.link.StartsWith("help"))
    {
     int[] ids = TMLBase.GetHelpIds(banner.link);
     // Depending on the ids parsed from the link, this opens the help scene or else a guide
     // dialog.
     if (ids[1] >= 0 && ids[2] < 0)
     {
      HelpScene.Argument arg = new HelpScene.Argument()
      {
       link = banner.link,
       isBackNonHelpScene = false
      };
      SceneBase<HelpScene, HelpScene.Argument>.ChangeScene(arg, SceneOption.None);
      return;
     }

     GuideDialog.Open(banner.link);
    }
    else
    {
     SceneUtility.ChangeSceneByPath(banner.link);
    }
   };

   for (int i = 0; i < banners.Count; i++)
   {
    var data = banners[i];
    GameObject obj = Instantiate(nodePrefab);
    RawImage node = obj.GetComponent<RawImage>();

    ///画像読み込み。
    StartCoroutine(GetImage(data.GetBannerUrl(), node));
    ///共通。
    bannerController.AddNode(obj, i.ToString());
   }

   paginator.AddNode(banners.Count);
   paginator.SetPage(0);
  }

  public static System.Collections.IEnumerator GetImage(string imageUrl, RawImage node)
  {
   // The node stays hidden while downloading; on an error its previous texture is kept but it is
   // shown again.
   if (node == null) yield break;
   node.enabled = false;
   using (var www = new WWW(imageUrl))
   {
    yield return www;
    if (string.IsNullOrEmpty(www.error)) node.texture = www.textureNonReadable;
   }
   node.enabled = true;
  }
 }
}
