/*
 * Plays a tutorial commentary sequence: a list of CommentaryData steps shown one at a time, each
 * drawing localized text with an announcer figure, a help texture, or cloned GameObjects. Show
 * resets the counters and renders step 0. The next button calls NextPage, which advances and keeps
 * advancing while the step just drawn is flagged Simultaneously, and closes with true after the
 * last step. The page counter counts String steps only. OpenAsObservableWithDelay adds a
 * RaycastIgnorer to the current scene's canvas for the delay, and keeps it in a static field so
 * that Show or a later delayed open destroys it.
 */
using DG.Tweening;
using Minerel.SuccessCardGame.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SceneManager = Minerel.Manager.SceneManager;

namespace Minerel.Dialog
{

    public class TutorialCommentaryDialog : DialogBase<TutorialCommentaryDialog, List<CommentaryData>, bool>
    {
        /// <summary>
        /// Expression numbers are 1-based: expression n loads entry n-1, so 1 is "Normal1" and 7 is
        /// "Normal2".
        /// </summary>
        readonly List<string> commentaryGirlPathList = new List<string>()
                { string.Format(commentaryGirlPath,"Normal1"),
                string.Format(commentaryGirlPath,"FrontNormal"),
                string.Format(commentaryGirlPath,"Joy"),
                string.Format(commentaryGirlPath,"great_joy"),
                string.Format(commentaryGirlPath,"Surprise"),
                string.Format(commentaryGirlPath,"Angry"),
                string.Format(commentaryGirlPath,"Normal2")};
        /// <summary>
        /// {0} is filled with the expression name from commentaryGirlPathList.
        /// </summary>
        const string commentaryGirlPath = "AnimationPrefabs/Tutorial/Pre_Tutorial_Announcer_{0}";
        /// <summary>
        /// {0:D3} pads the image id to three digits, so 7 becomes "007".
        /// </summary>
        const string TutorialImagePath = "Help/help_tips_{0:D3}_CP";
        #region unityInspecteur
        [SerializeField]
        private Button nextbutton;
        [SerializeField]
        private GameObject commentaryGirlBottom;
        [SerializeField]
        private GameObject commentaryGirlUpside;
        [SerializeField]
        private RawImage commentImage;
        [SerializeField]
        private RectTransform commentImageObject;
        [SerializeField]
        private Text commentText;
        [SerializeField]
        private RectTransform commentTextObject;
        [SerializeField]
        private Text commentPageText;
        [SerializeField]
        private GameObject commentPageTextObject;
        [SerializeField]
        private Transform GameObjectListPartent;
        [SerializeField]
        private Image bottomBaseImage;
        [SerializeField]
        private Image upsideBaseImage;
        #endregion unityInspecteur
        /// <summary>
        /// commentIndex is the position in displayData. girl holds the current announcer instance
        /// so it can be destroyed before the next one is created.
        /// </summary>
        private int commentIndex;
        private GameObject girl;
        private List<CommentaryData> displayData;

        /// <summary>
        /// Static, so it is shared by every instance. It holds the RaycastIgnorer added by the most
        /// recent delayed open until Show or another delayed open destroys it.
        /// </summary>
        private static RaycastIgnorer blocker;

        void Start()
        {
            // ThrottleFirst ignores further clicks for 300 ms after an accepted one, so a quick
            // double tap advances only once.
            nextbutton
                .OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromMilliseconds(300))
                .Subscribe(_ => NextPage());
        }

        /// <summary>
        /// 戻るボタンが押された時の処理.
        /// </summary>
        public override void OnBackEvent()
        {
        }

        /// <summary>
        /// 画面が出る直前に実行される
        /// </summary>
        public override void Show(List<CommentaryData> data)
        {
            // The dialog is now on screen, so the component added by OpenAsObservableWithDelay is
            // removed.
            if (blocker != null)
            {
                Destroy(blocker);
            }

            commentIndex = 0;
            viewindex = 0;
            displayData = data;
            // Only String steps count as pages; Image and GameObject steps do not raise the total.
            // For example, [String, Image, String] gives a total of 2.
            pageMaxCount = data.Where(a => a.Pattern == CommentaryPattern.String).ToList().Count;

            // displayData must not be empty. A String step increments viewindex inside
            // SetCommentary, so the counter reads "1/N" when step 0 is text and "0/N" otherwise.
            SetCommentary(displayData[commentIndex]);
            // The counter is hidden when there is at most one text page.
            commentPageTextObject.SetActive(pageMaxCount > 1);
            commentPageText.text = string.Format("{0}/{1}", viewindex, pageMaxCount);
            // A Simultaneously step is shown together with the steps after it, because NextPage
            // immediately draws the following step over it.
            if (displayData[commentIndex].Simultaneously)
            {
                NextPage();
            }
        }

        /// <summary>
        /// Advances at least one step and renders it, and repeats while the step just rendered is
        /// Simultaneously. Running past the end closes with true. For example, with steps [A,
        /// B(sim), C] showing A, one tap draws B and then C, and stops on C.
        /// </summary>
        private void NextPage()
        {
            do
            {
                commentIndex++;
                if (commentIndex >= displayData.Count)
                {
                    Close(true);
                    return;
                }
                SetCommentary(displayData[commentIndex]);
                commentPageText.text = string.Format("{0}/{1}", viewindex, pageMaxCount);
            }
            while (displayData[commentIndex].Simultaneously);
        }

        private int pageMaxCount;
        private int viewindex;
        /// <summary>
        /// Destroys any earlier blocker, adds a new RaycastIgnorer on the current scene canvas,
        /// waits delayTime seconds and then opens the dialog. If the subscription is cancelled
        /// during the wait, DoOnCancel destroys this call's own component, captured in current,
        /// rather than whatever the static field holds by then.
        /// </summary>
        public static IObservable<bool> OpenAsObservableWithDelay(List<CommentaryData> listArgument, float delayTime, bool createDialogOnLoadingScreen = false)
        {
            if (blocker != null)
            {
                Destroy(blocker);
            }
            var current = SceneManager.I.CurrentScene.Canvas.gameObject.AddComponent<RaycastIgnorer>();
            blocker = current;
            return Observable.Timer(TimeSpan.FromSeconds(delayTime))
                .DoOnCancel(() =>
                {
                    if (current != null)
                    {
                        Destroy(current);
                    }
                })
                .SelectMany(_ => OpenAsObservable(listArgument, createDialogOnLoadingScreen));
        }

        /// <summary>
        /// The shared dialog mask is shown unless HideMask is set, and exactly one base image is
        /// enabled when Position is Bottom or Upside.
        /// </summary>
        private void SetCommentary(CommentaryData data)
        {
            DialogManager.MaskObject.SetActive(!data.HideMask);
            bottomBaseImage.enabled = data.Position == CommentaryPosition.Bottom;
            upsideBaseImage.enabled = data.Position == CommentaryPosition.Upside;
            switch (data.Pattern)
            {
                case CommentaryPattern.String:
                    commentTextObject.gameObject.SetActive(true);
                    SetTextObjectPostion(data.Position == CommentaryPosition.Upside);
                    // On a text step, an image stays visible only if it was already active and
                    // SetBefore is set; otherwise it is hidden.
                    commentImage.gameObject.SetActive(commentImage.gameObject.activeInHierarchy && data.SetBefore);
                    // The image's y is forced to minus or plus its absolute value by Position. For
                    // example, y = 120 becomes -120 for Bottom and 120 for Upside.
                    commentImageObject.anchoredPosition = new Vector2(commentImageObject.anchoredPosition.x,
                     Mathf.Abs(commentImageObject.anchoredPosition.y) * (data.Position == CommentaryPosition.Bottom ? -1 : 1));
                    // When SetBefore is false, objects cloned by earlier GameObject steps are
                    // cleared; when it is true, they stay on screen.
                    if (!data.SetBefore)
                    {
                        GameObjectUtil.DestroyChild(GameObjectListPartent);
                    }

                    // NameOrKey is a key into LocalizeTutorial. An expressionId of 0 means the
                    // step shows no announcer.
                    var tutorialStruct = NonMonoSingleton<LocalizeTutorial>.I.Get(data.NameOrKey);

                    commentText.text = tutorialStruct.localizeString;
                    if (tutorialStruct.expressionId != 0)
                    {
                        SetCommentaryGirl(tutorialStruct.expressionId, data.Position == CommentaryPosition.Upside);
                        commentaryGirlBottom.SetActive(data.Position == CommentaryPosition.Bottom);
                        commentaryGirlUpside.SetActive(data.Position == CommentaryPosition.Upside);
                    }
                    else
                    {
                        commentaryGirlBottom.SetActive(false);
                        commentaryGirlUpside.SetActive(false);
                    }
                    // viewindex rises once for each String step rendered and drives the page
                    // counter.
                    viewindex++;
                    break;
                case CommentaryPattern.Image:
                    // An Image step keeps the text box visible only when SetBefore is set.
                    commentTextObject.gameObject.SetActive(data.SetBefore);
                    SetTextObjectPostion(data.Position == CommentaryPosition.Upside);
                    commentImage.gameObject.SetActive(true);
                    commentImageObject.anchoredPosition = new Vector2(commentImageObject.anchoredPosition.x,
                     Mathf.Abs(commentImageObject.anchoredPosition.y) * (data.Position == CommentaryPosition.Bottom ? -1 : 1));
                    if (!data.SetBefore)
                    {
                        GameObjectUtil.DestroyChild(GameObjectListPartent);
                    }
                    int imageId;
                    // NameOrKey must parse as an integer; otherwise the image is hidden. For
                    // example, "12" loads "Help/help_tips_012_CP".
                    if (int.TryParse(data.NameOrKey, out imageId))
                    {
                        commentImage.texture = PersistentSingleton<ResourceManager>.I.LoadObject<Texture2D>(string.Format(TutorialImagePath, imageId));
                    }
                    else
                    {
                        commentImage.gameObject.SetActive(false);
                    }
                    // Image steps always use expression 1 and parent it under the bottom
                    // container, whatever Position says.
                    SetCommentaryGirl(1);
                    commentaryGirlBottom.SetActive(true);
                    break;
                case CommentaryPattern.GameObject:
                    commentTextObject.gameObject.SetActive(data.SetBefore);
                    SetTextObjectPostion(data.Position == CommentaryPosition.Upside);
                    commentImage.gameObject.SetActive(false);
                    if (!data.SetBefore)
                    {
                        GameObjectUtil.DestroyChild(GameObjectListPartent);
                    }
                    // Each object is cloned under GameObjectListPartent, keeping its world
                    // position. ButtonSound, Button, GraphicRaycaster, Canvas and AnimBase are
                    // then stripped from the clone so it acts as a display-only copy.
                    // DestroyImmediate removes them within this frame.
                    foreach (var i in data.ObjectsList)
                    {
                        var load = Instantiate(i, GameObjectListPartent, true) as GameObject;

                        foreach (var j in load.GetComponentsInChildren<ButtonSound>())
                        {
                            DestroyImmediate(j);
                        }
                        foreach (var j in load.GetComponentsInChildren<Button>())
                        {
                            DestroyImmediate(j);
                        }
                        foreach (var j in load.GetComponentsInChildren<GraphicRaycaster>())
                        {
                            DestroyImmediate(j);
                        }
                        foreach (var j in load.GetComponentsInChildren<Canvas>())
                        {
                            DestroyImmediate(j);
                        }
                        foreach (var j in load.GetComponentsInChildren<AnimBase>())
                        {
                            DestroyImmediate(j);
                        }
                    }
                    SetCommentaryGirl(1, data.Position == CommentaryPosition.Upside);
                    commentaryGirlBottom.SetActive(data.Position == CommentaryPosition.Bottom);
                    commentaryGirlUpside.SetActive(data.Position == CommentaryPosition.Upside);
                    break;
                // An unknown pattern is only logged; the mask and base images set above still
                // apply.
                default:
                    Debug.LogError("[TutorialCommentaryDialog]不正なCommentaryPattern: " + data.Pattern);
                    break;
            }
        }

        /// <summary>
        /// An index up to the list count (7) loads entry index-1, destroys the previous announcer
        /// and instantiates the new one under the chosen container. A larger index hides both
        /// containers instead.
        /// </summary>
        private void SetCommentaryGirl(int expressionIndex, bool upside = false)
        {
            if (expressionIndex <= commentaryGirlPathList.Count)
            {
                var load = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(commentaryGirlPathList[expressionIndex - 1]);
                if (girl != null)
                {
                    Destroy(girl);
                }
                girl = GameObjectUtil.Instantiate(load, !upside ? commentaryGirlBottom.transform : commentaryGirlUpside.transform);
            }
            else
            {
                commentaryGirlUpside.SetActive(false);
                commentaryGirlBottom.SetActive(false);
            }
        }

        /// <summary>
        /// worldPositionStays is false, so the text keeps its local layout inside whichever
        /// container it is moved to.
        /// </summary>
        private void SetTextObjectPostion(bool upside)
        {
            commentTextObject.SetParent(!upside ? commentaryGirlBottom.transform : commentaryGirlUpside.transform, false);
        }

        /// <summary>
        /// Unloads assets no longer referenced, such as announcer prefabs and help textures loaded
        /// while the tutorial ran.
        /// </summary>
        void OnDestroy()
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// One tutorial step. NameOrKey is a localization key for String steps and a numeric image id
    /// for Image steps. ObjectsList is used only by GameObject steps.
    /// </summary>
    public struct CommentaryData
    {
        public string NameOrKey;
        public CommentaryPattern Pattern;
        public CommentaryPosition Position;
        public bool SetBefore;
        public bool Simultaneously;
        public bool HideMask;

        public List<GameObject> ObjectsList;

        public CommentaryData(string key, CommentaryPattern pattern = CommentaryPattern.String, bool setBefore = false, bool simultaneously = false, CommentaryPosition position = CommentaryPosition.Bottom, bool hideMask = false)
        {
            this.NameOrKey = key;
            this.Pattern = pattern;
            this.Position = position;
            this.SetBefore = setBefore;
            this.Simultaneously = simultaneously;
            this.HideMask = hideMask;
            this.ObjectsList = null;
        }

        /// <summary>
        /// The number is stored as a string and parsed back by SetCommentary for Image steps.
        /// </summary>
        public CommentaryData(int nameOrKey, CommentaryPattern commentaryPattern, bool setBefore = false, bool simultaneously = false, CommentaryPosition position = CommentaryPosition.Bottom, bool hideMask = false)
            : this(nameOrKey.ToString(), commentaryPattern, setBefore, simultaneously, position, hideMask)
        {
        }

        /// <summary>
        /// GameObject steps carry no key, so NameOrKey is null and the pattern is fixed to
        /// GameObject.
        /// </summary>
        public CommentaryData(List<GameObject> objectsList, bool setBefore = false, bool simultaneously = false, CommentaryPosition position = CommentaryPosition.Bottom, bool hideMask = false)
            : this(null, CommentaryPattern.GameObject, setBefore, simultaneously, position, hideMask)
        {
            this.ObjectsList = objectsList;
        }

    }
}
