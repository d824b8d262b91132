/*
 * Dialog for choosing a supporter before a story chapter starts. Show sends a supporter request,
 * and on success a coroutine downloads the captain characters' assets and waits for the dialog
 * animation. It then rebuilds the list items from Manager.Player.Supporter.Supporters and may run
 * tutorial guides. Item callbacks keep selectedSupporter up to date. Next starts the chapter
 * through SuccessManager and asks for confirmation when supporters exist but none is chosen. The
 * requesting flag blocks the back action while the request is in progress.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Scene;
using Minerel.Success;
using Minerel.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class SuccessSupporterSelectDialog : DialogBase<SuccessSupporterSelectDialog, Model.SuccessStory, Model.Supporter>
    {
        [SerializeField]
        private Transform suporterList;
        [SerializeField]
        private GameObject supporterItemOrigin;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Text actCostText;
        [SerializeField]
        private Text emptyText;

        /// <summary>
        /// Kept from Show and passed to RequestChapterStarting.
        /// </summary>
        private Model.SuccessStory story;
        private Model.Supporter selectedSupporter;
        /// <summary>
        /// Null before the first response and after ClearItems, and OnNext ignores clicks while it
        /// is null.
        /// </summary>
        private SuccessSupporterSelectItem[] supporterItems;
        /// <summary>
        /// True from Show until the response coroutine has finished any downloads.
        /// </summary>
        bool requesting;

        void Start()
        {
            nextButton.OnOneClick(() =>
            {
                OnNext();
            });
            backButton.OnOneClick(() =>
            {
                Close();
            });
            // The template stays hidden, and only its copies made in CreateItem are activated.
            supporterItemOrigin.SetActive(false);
            emptyText.enabled = false;
        }

        public override void Show(Model.SuccessStory story)
        {
            this.story = story;
            this.actCostText.text = NonMonoSingleton<Localize>.I.Format("MainStoryConsumeAct", story.requireAct);
            var task = new SupportersTask();
            var taskListInfo = new Manager.NetworkManager.TaskListInfo(task);
            taskListInfo.OnSuccess += () =>
            {
                StartCoroutine(OnReceiveResponse());
            };
            PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
            // Back is blocked from here until OnReceiveResponse clears the flag.
            this.requesting = true;
        }

        public override void Hide()
        {
            base.Hide();
            // Destroying the items and clearing the selection means the next Show starts from an
            // empty list.
            ClearItems();
        }

        public override void OnBackEvent()
        {
            // While a request or download is running, the back action is ignored.
            if(!this.requesting)
            {
                base.OnBackEvent();
            }
        }

        private void ClearItems()
        {
            if (supporterItems != null)
            {
                foreach (SuccessSupporterSelectItem item in supporterItems)
                {
                    Destroy(item.gameObject);
                }
                supporterItems = null;
            }
            selectedSupporter = null;
        }

        void OnSelect(SuccessSupporterSelectItem item)
        {
            // Other items are deselected without notify, so their OnSelectEvent does not fire and
            // clear the new selection.
            foreach (SuccessSupporterSelectItem otherItem in supporterItems)
            {
                if (otherItem != item)
                {
                    otherItem.SetSelection(false);
                }
            }
            selectedSupporter = item.Supporter;
        }

        IEnumerator OnReceiveResponse()
        {
            var supporterCharacterIds = Manager.Player.Supporter.Supporters.Select((s) => s.captainCharacter.characterId).ToArray();
            // The download runs only when there is at least one supporter.
            if (supporterCharacterIds.Length > 0)
            {
                var downloading = true;
                Manager.AssetBundleManager.DownloadCharacterAssetsByCharacterIds(
                    supporterCharacterIds,
                    () => { downloading = false; },
                    (_e) =>
                    {
                        // On failure, an OK dialog sends the player to the title scene.
                        // downloading stays true, so the coroutine does not go on to build the
                        // list.
                        DialogUtil.showOkDialog(
                            "ダウンロード失敗",
                            NonMonoSingleton<Localize>.I.Get("AssetErrorBody"),
                            () => { SceneBase<TitleScene>.ChangeScene(SceneOption.None); });
                    },
                    LoadingScreen.ScreenType.Transparent);
                yield return new WaitWhile(() => downloading);
            }

            this.requesting = false;

            // Items are built only after the dialog's animation ends.
            yield return new WaitWhile(() => NowAnimating);

            // Any list left from an earlier response is removed first.
            ClearItems();
            supporterItems = Manager.Player.Supporter.Supporters.Select(CreateItem).ToArray();
            emptyText.enabled = supporterItems.Length == 0;

            ResetScrollPosition();

            if (supporterItems.Length > 0)
            {
                ShowSupporterGuide();
            }
            else
            {
                ShowStartGuide();
            }
        }

        void OnNext()
        {
            if (supporterItems == null)
            {
                return;
            }
            // The chapter starts at once if a supporter is chosen or there are none to choose, in
            // which case the supporter passed is null. Otherwise a confirmation dialog appears
            // first.
            if (selectedSupporter != null || supporterItems.Length == 0)
            {
                PersistentSingleton<SuccessManager>.I.RequestChapterStarting(story, selectedSupporter);
            }
            else
            {
                var arg = new OkCancelDialog.Argument();
                arg.title = NonMonoSingleton<Localize>.I.Get("SupporterEmptyWarnDialogTitle");
                arg.description = NonMonoSingleton<Localize>.I.Get("SupporterEmptyWarnDialogDescription");
                arg.okButton.text = NonMonoSingleton<Localize>.I.Get("SupporterEmptyWarnDialogOkLabel");

                // Only an OK result (r true) starts the chapter, passing the value of
                // selectedSupporter at that moment.
                OkCancelDialog.OpenAsObservable(arg)
                    .Where(r => r)
                    .Subscribe(_r => PersistentSingleton<SuccessManager>.I.RequestChapterStarting(story, selectedSupporter));
            }
        }

        private SuccessSupporterSelectItem CreateItem(Model.Supporter supporter)
        {
            var supporterItem = GameObjectUtil.InstantiateWith<SuccessSupporterSelectItem>(supporterItemOrigin, suporterList);
            supporterItem.gameObject.SetActive(true);
            supporterItem.SetSupporter(supporter);
            // This event fires only from the item's own buttons: selecting calls OnSelect, and
            // cancelling clears the choice.
            supporterItem.OnSelectEvent += (selection) =>
            {
                if (selection)
                {
                    OnSelect(supporterItem);
                }
                else
                {
                    selectedSupporter = null;
                }
            };
            return supporterItem;
        }

        void ShowSupporterGuide()
        {
            // Once the SuccessSupporter tips flag is set, neither guide runs.
            if (TutorialData.GetTipsDisplayed(TutorialTipsType.SuccessSupporter))
            {
                return;
            }

            var commentaryList = new System.Collections.Generic.List<CommentaryData>
            {
                new CommentaryData("successOverallGuide14-1", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, true),
                new CommentaryData("successOverallGuide14-2", CommentaryPattern.String, false, false, CommentaryPosition.Bottom, true),
                new CommentaryData(new System.Collections.Generic.List<GameObject>{ supporterItems[0].gameObject }, false, true, CommentaryPosition.Bottom, false),
                new CommentaryData("successOverallGuide15-1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom, false),
            };
            // The guides point at the first item and its child named "SelectButton".
            var supporterItem = supporterItems[0];
            var fingerData = new GuideFingerData
            {
                target = supporterItem.transform.Find("SelectButton").gameObject,
            };

            TutorialCommentaryDialog.OpenAsObservable(commentaryList)
                .ContinueWith((_r) => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe((_x) =>
                {
                    // After the finger guide, the first item is selected as if it had been tapped,
                    // and the guide then moves on to the Next button.
                    this.OnSelect(supporterItem);
                    supporterItem.SetSelection(true);
                    ShowStartGuide();
                });
        }

        void ShowStartGuide()
        {
            if (TutorialData.GetTipsDisplayed(TutorialTipsType.SuccessSupporter))
            {
                return;
            }

            var commentaryList = new System.Collections.Generic.List<CommentaryData>
            {
                new CommentaryData(new System.Collections.Generic.List<GameObject>{ nextButton.gameObject }, false, true, CommentaryPosition.Bottom, false),
                new CommentaryData("successOverallGuide16-1", CommentaryPattern.String, true, false, CommentaryPosition.Upside, false)
            };
            var fingerData = new GuideFingerData
            {
                target = nextButton.gameObject,
                direction = GuideFingerData.Direction.Down,
            };

            TutorialCommentaryDialog.OpenAsObservable(commentaryList)
                .ContinueWith((_r) => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe(_x => this.OnNext());
        }

        void ResetScrollPosition()
        {
            var scrollRect = GetComponentInChildren<ScrollRect>();
            if (scrollRect)
            {
                // In a Unity ScrollRect, a vertical normalized position of 0 means the bottom
                // edge.
                scrollRect.verticalNormalizedPosition = 0f;
            }
        }
    }
}
