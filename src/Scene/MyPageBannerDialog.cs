/*
 * Shows the my-page banner dialog. Show hides the dialog, reads banner data from the player
 * manager, keeps only banners that have a description, and builds the carousel if any remain.
 * StartAfterAPI fills a swipe page view with one node per banner, loads each image by coroutine,
 * and shrinks every node except the current page. Swiping, the arrows, or tapping a side banner
 * changes the page, which rescales the nodes and calls UpdateMiddleContent. That method records
 * the selected index used by both link handlers, sets the title, description and arrows, and loads
 * the large middle image.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class MyPageBannerDialog : DialogBase<MyPageBannerDialog>
    {
        [SerializeField]
        RawImage middleImage;

        public Text objTextTitle;

        public Text objTextDesc;

        public Button objBtnClose;

        [SerializeField]
        private SwipePageViewController bannerList;

        [SerializeField]
        private GameObject bannerListItemPrefab;

        [SerializeField]
        private GameObject leftArrowButton;

        [SerializeField]
        private GameObject rightArrowButton;

        // ミドル画像
        private List<Texture> middleTextures;

        // バナーデータリスト。APIで取得した中身が入る。
        private Model.MypageBanner[] mbrTheDatas;

        // SelectItemId バナーの始めは「-1」の状態
        private int mbrSelectedItemId = -1;


        /// <summary>
        /// Scale for every banner except the current page; onChangePage restores the focused one to
        /// Vector3.one.
        /// </summary>
        private static readonly Vector3 unfocusedBannerScale = new Vector3(0.9f, 0.9f, 1f);

        /// <summary>
        /// API接続関数
        /// </summary>
        private void ConnectAPI()
        {
            // Returning here leaves the dialog inactive, because Show deactivated it before this
            // call.
            if (Manager.Player.Mypage.Get == null)
            {
                Debug.LogError("[MyPageBanner] Minerel.Manager.Player.Mypage is NULL!!");
                return;
            }

            // APIからBanner情報取得
            mbrTheDatas = Manager.Player.MypageBanner.Get.mypageBanners.Where(a => a.description != null).ToArray();

            // 取得したデータを元に表示処理
            if (mbrTheDatas != null && mbrTheDatas.Length > 0)
            {
                // Only a non-empty filtered list reaches StartAfterAPI, which reactivates the
                // dialog; otherwise the dialog stays hidden.
                this.StartAfterAPI();
                return;
            }
            else
            {
                Debug.LogError("[MyPageBanner] Banner[] data is empty!!");
            }
        }

        // バナー表示
        public override void Show()
        {
            // Hidden first so that nothing appears until banner data is confirmed; StartAfterAPI
            // turns it back on.
            this.transform.gameObject.SetActive(false);
            ConnectAPI();
        }

        /// <summary>
        /// 選択中バナーのリンク先への遷移処理
        /// </summary>
        public void OnPressedItemButton()
        {
            // Uses the index stored by UpdateMiddleContent; it starts at -1 and is set when
            // StartAfterAPI shows the first page.
            Model.MypageBanner mbrTheData = mbrTheDatas[mbrSelectedItemId];

            // リンクなしの場合はボタン無効
            if (mbrTheData.link == null) return;

            // Links that begin with "http" open through Application.OpenURL; any other link is
            // passed to the scene utility as a scene path.
            if (mbrTheData.link.StartsWith("http"))
            {
                Application.OpenURL(mbrTheData.link);
            }
            else
            {
                SceneUtility.ChangeSceneByPath(mbrTheData.link);
            }
        }

        /// <summary>
        /// バナーを押した時
        /// </summary>
        private void OnPressedBannerButton(string bannerLink, string imagePath, int pressedIndex)
        {
            // 選択中でないバナーが押されたら、選択状態に変える
            if (mbrSelectedItemId != pressedIndex)
            {
                // Tapping a side banner only moves the carousel to it; its link fires on a second
                // tap, once it is the selected page.
                this.bannerList.Page = pressedIndex;
                return;
            }

            // リンクなしの場合は何もしない
            if (bannerLink == null) return;

            // すでに選択中のバナーが押されたら、リンクに飛ばす
            if (bannerLink.StartsWith("http"))
            {
                Application.OpenURL(bannerLink);
            }
            else
            {
                SceneUtility.ChangeSceneByPath(bannerLink);
            }
        }

        /// <summary>
        /// 矢印ボタンの表示・非表示をセットする
        /// </summary>
        /// <param name="page">選択中のバナーのインデックス</param>
        private void SetArrowEnable(int page)
        {
            // リセット
            this.rightArrowButton.SetActive(true);
            // Both arrows are reset to visible on each call, then at most one is hidden: the left
            // one on page 0, or the right one on the last grid child.
            this.leftArrowButton.SetActive(true);

            // 一番目なら左ボタンを無効に
            if (page == 0)
            {
                this.leftArrowButton.SetActive(false);
            }
            // 最後の一つなら右ボタンを無効に
            else if (page == this.bannerList.CachedGrid.transform.childCount - 1)
            {
                this.rightArrowButton.SetActive(false);
            }
        }

        /// <summary>
        /// ボタンを取得。無ければ追加してから。
        /// </summary>
        private Button GetButton(GameObject obj)
        {
            // The arrow objects may have no Button, so one is added on first use and the same
            // component is returned on later calls.
            var button = obj.GetComponent<Button>();
            if (button == null)
            {
                button = obj.AddComponent<Button>();
            }
            return button;
        }

        /// <summary>
        /// バナーの表示用処理
        /// APIで良しなに表示
        /// </summary>
        public void StartAfterAPI()
        {
            this.transform.gameObject.SetActive(true);

            objBtnClose.OnOneClick(Close);

            if (bannerList != null)
            {
                // Existing nodes are cleared so that a repeated Show rebuilds the carousel instead
                // of appending to it.
                bannerList.DeleteAllNode();
                for (var i = 0; i < mbrTheDatas.Count(); i++)
                {
                    GameObject listItem = Instantiate(bannerListItemPrefab);
                    listItem.SetActive(true);
                    StartCoroutine(MyPagePlayerBanner.GetImage(mbrTheDatas[i].GetBannerUrl(), listItem.GetComponent<RawImage>()));
                    var link = mbrTheDatas[i].link;
                    var imagePath = mbrTheDatas[i].imagePath;
                    // These locals give each click closure its own link and index; capturing the
                    // loop variable would give every closure its final value.
                    var pressedIndex = i;
                    
                    listItem.GetComponent<Button>().OnOneClick(() =>
                    {
                        OnPressedBannerButton(link, imagePath, pressedIndex);
                        Debug.Log(link + "へリンク");
                    });


                    bannerList.AddNode(listItem);
                    var nodeList = bannerList.GetAllNode();
                    // After each add, every node except the one at the current page is shrunk; if
                    // ElementAtOrDefault finds no node at that page, it returns null and all nodes
                    // are shrunk.
                    GameObject nodeActive = nodeList.ElementAtOrDefault(bannerList.Page);

                    foreach (GameObject node in nodeList)
                    {
                        if (node == nodeActive) { continue; }

                        node.GetComponent<RectTransform>().localScale = MyPageBannerDialog.unfocusedBannerScale;
                    }
                }
            }
            var initIndex = 0;
            // onChangePage is assigned after this line, so the first page's middle content is set
            // up by the explicit call at the end.
            bannerList.Page = initIndex;

            // On each page change, every node is shrunk, then the node at that page is restored to
            // full scale with an opaque white tint.
            bannerList.onChangePage = (page) =>
            {
                var allNodes = bannerList.GetAllNode();
                foreach (var node in allNodes)
                {
                    node.GetComponent<RectTransform>().localScale = MyPageBannerDialog.unfocusedBannerScale;
                }

                var nodeActive = allNodes.ElementAtOrDefault(page);
                if (nodeActive != null)
                {
                    nodeActive.GetComponent<RectTransform>().localScale = Vector3.one;
                    nodeActive.GetComponent<RawImage>().color = new Color32(255, 255, 255, 255);
                }

                UpdateMiddleContent(page);
            };

            // 左右ボタンのイベント登録
            GetButton(this.rightArrowButton).OnOneClick(() => bannerList.Page += 1);
            // Each arrow steps Page by one, and SetArrowEnable hides the arrow that would step
            // past the first or last banner.
            GetButton(this.leftArrowButton).OnOneClick(() => bannerList.Page -= 1);

            // 初期の中央の情報を表示
            UpdateMiddleContent(initIndex);
        }

        /// <summary>
        /// スワイプ時のw中央コンテンツの更新
        /// </summary>
        private void UpdateMiddleContent(int sItemIndex)
        {
            // Without data there is nothing to show; an out-of-range index is logged and ignored,
            // which leaves the previous selection in place.
            if (mbrTheDatas == null || mbrTheDatas.Length <= 0)
            {
                return;
            }
            int itemIndex = sItemIndex;

            if (itemIndex < 0 || itemIndex >= mbrTheDatas.Length)
            {
                Debug.LogError("[MyPageBanner] Item Index invalid : " + sItemIndex + " / " + mbrTheDatas.Length);
                return;
            }

            // 選択中バナーのインデックスを保存
            this.mbrSelectedItemId = itemIndex;

            // ミドル画像配列作成
            this.middleTextures = Enumerable.Range(0, this.mbrTheDatas.Count()).Select(_ => default(Texture)).ToList();
            // The texture list is rebuilt with one null slot per banner just before loading, and
            // the loader fills the slot for this index when the download succeeds.
            StartCoroutine(LoadMiddleImage(this.mbrTheDatas[itemIndex].GetMiddleImgUrl(), itemIndex));

            // Textを更新
            if (objTextTitle != null)
            {
                objTextTitle.text = this.mbrTheDatas[itemIndex].title;
            }
            if (objTextDesc != null)
            {
                objTextDesc.text = this.mbrTheDatas[itemIndex].description;
            }
            this.SetArrowEnable(itemIndex);
        }


        IEnumerator LoadMiddleImage(string imageUrl, int index)
        {
            // If this index already has a texture, it is shown at once without a download.
            if (this.middleTextures[index] != null)
            {
                this.middleImage.texture = this.middleTextures[index];
                yield break;
            }
            using (var www = new WWW(imageUrl))
            {
                // The image is hidden during the download and shown again only on success; on an
                // error it stays hidden and the slot stays null.
                this.middleImage.enabled = false;
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    // textureNonReadable gives a texture with no CPU-readable copy, which is
                    // enough for display in a RawImage.
                    this.middleTextures[index] = www.textureNonReadable;

                    this.middleImage.texture = this.middleTextures[index];
                    this.middleImage.enabled = true;
                }
            }
        }
    }
}
