/*
 * Loads the announcement list with a network task and, on success, opens the index view. The
 * index, a per-category list and a detail view are three panels, and one of them is active at a
 * time. Moving forward pushes the view being left onto a stack; the back button or back key pops
 * it and redraws that view without pushing again. Opening a detail records the id as read and
 * refreshes the new markers. Closing can store the "do not show" choice, runs OnClose and then
 * leaves for the my page scene or the previous scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// お知らせシーン
    /// </summary>
    [SceneManifest("Announcement", IgnoreHistory = true)]
    public class AnnouncementScene : SceneBase<AnnouncementScene, AnnouncementScene.Argument>
    {

        /// <summary>
        /// Passed through ChangeScene and read once in SceneStart.
        /// </summary>
        public class Argument
        {
            /// <summary>
            /// When true, the "do not show" checkbox can appear and its state is applied on close;
            /// the flag is also passed to the detail view.
            /// </summary>
            public bool showAfterAuthContent;
            /// <summary>
            /// Announcementシーンから遷移したいシーンをマイページにするか（trueの場合、遷移先はマイページになる）
            /// </summary>
            public bool isNextSceneMyPage;
        }

        public enum AnnouncementViewState
        {
            Index,
            Important,
            Other,
            Detail
        };

        /// <summary>
        /// The integer values index the category marker arrays of AnnouncementIndexContent; Unknown
        /// is -1 so it never lands on an element.
        /// </summary>
        public enum IndexCategory
        {
            Unknown = -1,
            Campaign = 0,
            Event = 1,
            Update = 2,
            Gacha = 3,
            Important = 4,
        }

        /// <summary>
        /// Category strings as they appear in announcement data; ShowOther filters on them by exact
        /// match.
        /// </summary>
        public const string AnnouncementOtherCategoryImportant = "important";
        public const string AnnouncementOtherCategoryOther = "other";

        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private OmniButton checkDoNotShowButton;
        [SerializeField]
        private GameObject announcementIndexObject;
        [SerializeField]
        private GameObject announcementOtherObject;
        [SerializeField]
        private GameObject announcementDetailObject;

        private AnnouncementIndex announcementIndex;
        private AnnouncementOther announcementOther;
        private AnnouncementDetail announcementDetail;

        /// <summary>
        /// Toggled by the checkbox; it only takes effect on close when showAfterAuthContent is set.
        /// </summary>
        private bool isDoNotShow = false;
        private bool showAfterAuthContent = false;
        /// <summary>
        /// Announcementシーンから遷移したいシーンをマイページにするか
        /// （trueの場合、遷移先はMyPageSceneが必要なので、MyPageSceneを基底としたシーンである必要がある）
        /// </summary>
        private bool isNextSceneMyPage = false;
        /// <summary>
        /// The view shown now; it is pushed onto backButtonStack when a forward move leaves it.
        /// </summary>
        private AnnouncementViewState currentState = AnnouncementViewState.Index;
        private AnnouncementContents announcementContents;
        /// <summary>
        /// Holds the views to return to, newest on top; an empty stack means the index is showing
        /// and the back button is hidden.
        /// </summary>
        private Stack<AnnouncementViewState> backButtonStack = new Stack<AnnouncementViewState>();

        /// <summary>
        /// Invoked on close, before the scene changes.
        /// </summary>
        public System.Action OnClose { get; set; }

        public override void SceneBackKeyDelegate()
        {
            switch (currentState)
            {
                // At the index there is nothing to pop, so the back key leaves the scene: to the
                // title scene, or to my page when isNextSceneMyPage was set.
                case AnnouncementViewState.Index:
                    if (!isNextSceneMyPage)
                    {
                        SceneBase<TitleScene>.ChangeScene();
                    }
                    else
                    {
                        SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene();
                    }
                    break;
                case AnnouncementViewState.Important:
                case AnnouncementViewState.Other:
                case AnnouncementViewState.Detail:
                    OnBackButton();
                    break;
            }
        }

        public static void ChangeScene(bool showAfterAuthContent, bool isNextSceneMyPage = false)
        {
            var arg = new Argument();
            arg.showAfterAuthContent = showAfterAuthContent;
            arg.isNextSceneMyPage = isNextSceneMyPage;
            SceneBase<AnnouncementScene, Argument>.ChangeScene(arg);
        }

        public override void SceneStart(Argument arg)
        {
            showAfterAuthContent = arg.showAfterAuthContent;
            isNextSceneMyPage = arg.isNextSceneMyPage;

            // Reads arg.isNextSceneMyPage from the captured argument, which holds the same value
            // as the field.
            closeButton.OnOneClick(() =>
            {
                if (isDoNotShow && showAfterAuthContent)
                {
                    Announcement.UpdateDisplaySkip();
                }
               
                if (OnClose != null)
                {
                    OnClose();
                }
                
              
                if (arg.isNextSceneMyPage)
                {
                    SceneBase<MyPageScene, MyPageScene.Argument>.ChangeScene();
                }
                else
                {
                    PersistentSingleton<SceneManager>.I.ChangePrevious();
                }
            });

            // Each press flips the flag and redraws the checkbox to match.
            checkDoNotShowButton.OnClickDown(() =>
            {
                isDoNotShow = !isDoNotShow;
                checkDoNotShowButton.SwitchCheckbox(isDoNotShow);
                PersistentSingleton<AudioManager>.I.PlaySe("se_006");
            });

            checkDoNotShowButton.SwitchCheckbox(isDoNotShow);
            backButton.OnOneClick(() =>
            {
                OnBackButton();
            });
            backButton.gameObject.SetActive(false);
            // The checkbox shows only when showAfterAuthContent is true and
            // Announcement.IsDisplaySkipExpired returns true; otherwise it stays hidden and
            // isDoNotShow stays false.
            var isHiddenCheckDoNotShow = showAfterAuthContent;
            isHiddenCheckDoNotShow &= Announcement.IsDisplaySkipExpired();
            checkDoNotShowButton.gameObject.SetActive(isHiddenCheckDoNotShow);
            backButton.gameObject.SetActive(false);

            announcementDetail = announcementDetailObject.GetComponent<AnnouncementDetail>();
            announcementOther = announcementOtherObject.GetComponent<AnnouncementOther>();

            AnnouncementTask announcementTask = new AnnouncementTask();
            var taskInfo = new NetworkManager.TaskListInfo(announcementTask);
            // Nothing is drawn until the task succeeds; this handler stores the result and opens
            // the index.
            taskInfo.OnSuccess += () =>
            {
                announcementContents = announcementTask.Announcement;
                currentState = AnnouncementViewState.Index;
                ShowIndex();
            };

            PersistentSingleton<NetworkManager>.I.Connect(taskInfo);
        }

        /// <summary>
        /// Example: moving from the index to the "important" list and then to a detail leaves the
        /// stack as Index, Important with the state Detail. One press pops Important and redraws
        /// that list with isBack true, so the stack holds only Index. A second press pops Index,
        /// empties the stack, hides the back button and sets the state to Index.
        /// </summary>
        private void OnBackButton()
        {
            if (backButtonStack.Count() > 0)
            {
                //前に移動するので、次の戻るボタンのステータスを取る
                var beforeState = backButtonStack.Pop();
                ChangeStatePushBuckButton(beforeState);
                currentState = beforeState;
                if (backButtonStack.Count() == 0)
                {
                    //スタックがなくなったのは、一番最初のシーンに戻ったパターンなので、
                    //どんなパターンでも戻るボタンを消す
                    backButton.gameObject.SetActive(false);
                    currentState = AnnouncementViewState.Index;
                }
            }
        }

        public void ShowIndex()
        {
            announcementIndexObject.SetActive(true);
            announcementOtherObject.SetActive(false);
            announcementDetailObject.SetActive(false);

            // The index component is looked up and filled once, with ShowDetail and ShowOther as
            // its callbacks; later calls only refresh its new markers.
            if (announcementIndex == null)
            {
                announcementIndex = announcementIndexObject.GetComponent<AnnouncementIndex>();
                if (announcementIndex != null && announcementContents != null)
                {
                    announcementIndex.InitContent(announcementContents, ShowDetail, ShowOther);
                }
            }
            announcementIndex.DisplayNewImage();
            announcementIndex.DisplayButtonNewImage();
        }

        /// <summary>
        /// 「重要なお知らせ」「アップデート情報」を開いた際に呼ばれる
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="isBack">If set to <c>true</c> is back when you come back</param>
        public void ShowOther(string category, bool isBack)
        {
            // The list is rebuilt from the loaded data on every call, including when returning
            // with the back button.
            announcementIndexObject.SetActive(false);
            announcementOtherObject.SetActive(true);
            announcementDetailObject.SetActive(false);

            if (announcementOther != null)
            {
                //指定されたカテゴリのお知らせ一覧をセットする
                var filteredList = announcementContents.announcements
                    .Where(a => a.category == category).ToList();
                announcementOther.InitContent(filteredList, ShowDetail);
            }
            // Hides icons for ids already read, including any opened from this list before
            // returning.
            announcementOther.DisplayNewImage();

            // isBack is true only when the back button redraws this list, so no state is pushed
            // then.
            SettingBackButton(GetAnnouncementViewStateByString(category), isBack);
        }

        /// <summary>
        /// Requires the id to be among the loaded announcements; First throws if none matches.
        /// </summary>
        public void ShowDetail(int announcementId)
        {
            announcementIndexObject.SetActive(false);
            announcementOtherObject.SetActive(false);
            announcementDetailObject.SetActive(true);

            if (announcementDetail != null)
            {
                //idからお知らせデータを抽出する
                AnnouncementContent detailContent = announcementContents.announcements
                    .Where(a => a.id == announcementId).First();

                announcementDetail.InitContent(detailContent, showAfterAuthContent);

                // Marks the id read and refreshes the hidden index so its markers are right when
                // the user returns.
                OnReadAnnouncement(announcementId);
            }

            // Pushes the list or index being left, so the back button returns to it.
            SettingBackButton(AnnouncementViewState.Detail, false);
        }

        //state角の画面に遷移してList系は行く前の画面の情報でフィルターされた画面に飛ぶように変更する.
        private void ChangeStatePushBuckButton(AnnouncementViewState state)
        {
            // Redraws a popped state with isBack true so nothing is pushed back onto the stack; a
            // state with no case here changes no panel.
            switch (state)
            {
                case AnnouncementViewState.Index:
                    ShowIndex();
                    break;
                case AnnouncementViewState.Important:
                    ShowOther(AnnouncementOtherCategoryImportant, true);
                    break;
                case AnnouncementViewState.Other:
                    ShowOther(AnnouncementOtherCategoryOther, true);
                    break;
            }
        }

        private void SettingBackButton(AnnouncementViewState state, bool isBack)
        {
            // Forward moves push the state being left; back moves skip the push because
            // OnBackButton has already popped it.
            if (isBack == false)
            {
                backButtonStack.Push(currentState);
            }

            currentState = state;
            // The back button shows after any move away from the index.
            backButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Uses the same exact "important" match as AnnouncementOther.GetCategoryByString; any
        /// other string, null included, gives Other.
        /// </summary>
        public AnnouncementViewState GetAnnouncementViewStateByString(string category)
        {
            if (category == AnnouncementOtherCategoryImportant)
            {
                return AnnouncementViewState.Important;
            }

            return AnnouncementViewState.Other;
        }

        private void OnReadAnnouncement(int id)
        {
            // Records the id as read before the index markers are refreshed.
            Announcement.UpdateReadIdJson(id);
            announcementIndex.DisplayNewImage();
            announcementIndex.DisplayButtonNewImage();
        }


        public static IndexCategory GetCategoryByString(string category)
        {
            // Exact, case-sensitive matches: "campaign" gives Campaign (0), while "Campaign" or an
            // empty string gives Unknown (-1).
            if (category == "campaign")
            {
                return IndexCategory.Campaign;
            }
            else if (category == "event")
            {
                return IndexCategory.Event;
            }
            else if (category == "update")
            {
                return IndexCategory.Update;
            }
            else if (category == "gacha")
            {
                return IndexCategory.Gacha;
            }
            else if (category == AnnouncementOtherCategoryImportant)
            {
                return IndexCategory.Important;
            }
            else
            {
                return IndexCategory.Unknown;
            }
        }
    }
}
