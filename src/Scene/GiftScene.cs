/*
 * Hosts the gift screen, which switches between an unreceived-gifts view and a received-history
 * view that share one header. Start wires the header's sort button and the unreceived view's
 * star-received event, then enters the unreceived view. SetViewMode calls OnModeExit on the old
 * view and OnModeEnter on the new one, and the sort button mirrors the active view's own
 * descending flag. While a star reward animation plays, the header's IsGetAfterAnimation flag is
 * set and the back key is ignored.
 */
using System;
using UnityEngine;
using Minerel.Scene.Gift;

namespace Minerel.Scene
{
    [Minerel.GUI.SceneManifest("Gift", ClearHistory = true)]
    public class GiftScene : Minerel.GUI.SceneBase<GiftScene>
    {
        public enum ViewMode
        {
            UnReceived,
            History
        }
        
        private ViewMode viewMode;
        public ViewMode CurrentViewMode => viewMode;

        // OmniButton.SwitchToggleによって、SortButtonの見た目を変えるためのフラグ
        public bool IsSortByDesc { get; set; }

        /// <summary>
        /// The active view, which receives sort toggles and mode enter and exit calls. It is null
        /// until the first SetViewMode, which Start performs.
        /// </summary>
        private IGiftViewComponent currentComponent;
        [SerializeField] private GiftViewUnreceived unreceivedView;
        [SerializeField] private GiftViewHistory historyView;
        [SerializeField] private GUI.CommonHeader commonHeader;
        void Start()
        {
            commonHeader.SortButton.GetComponent<OmniButton>().OnClickUp(() =>
                {
                    SwitchSortOrder();
                });

            // Reward events from the unreceived view go to the header star animations, which
            // decide when the caller's callback runs.
            unreceivedView.OnStarReceived += (starGetFlag, starPieceGetFlag, startPosition, callbackAction) =>
            {
                PlayStarAnimationSetting(starGetFlag, starPieceGetFlag, startPosition, callbackAction);
            };
            
            SetViewMode(ViewMode.UnReceived);
        }

        public override void SceneBackKeyDelegate()
        {
            // Back is ignored while a reward animation is running, so the scene cannot be left
            // mid-animation.
            if (commonHeader.StarCoinWithChacterCapacity.IsGetAfterAnimation)
            {
                return;
            }
            
            switch (CurrentViewMode)
            {
                case ViewMode.UnReceived:
                    Manager.SceneManager.I.ChangePrevious();
                    break;
                // From history, back returns to the unreceived view instead of leaving the scene.
                case ViewMode.History:
                    SetViewMode(ViewMode.UnReceived);
                    break;
            }
        }
        
        // ソートボタンが押されたときのイベントを、その時のView状態にフィードバック
        public void SwitchSortOrder()
        {
            // The descending flag lives on each view, so each view keeps its own sort direction
            // across mode switches.
            currentComponent.IsSortByDesc = !currentComponent.IsSortByDesc;
            currentComponent.OnChangeOrder();
            ToggleSortButton(currentComponent.IsSortByDesc);
        }

        // サブタブが押されたときのイベントを処理。遷移元のモードのクリア、遷移先のモードへ遷移。
        public void SetViewMode(ViewMode nextMode)
        {
            // モードを切り替える前に切り替え前の終了イベントを発火
            if (currentComponent != null)
            {
                currentComponent.OnModeExit();
            }

            viewMode = nextMode;

            switch (viewMode)
            {
                case ViewMode.UnReceived:
                    currentComponent = unreceivedView;
                    commonHeader.SetTitle("GiftHeaderTitle");
                    break;
                case ViewMode.History:
                // Any value other than UnReceived falls through to the history view.
                default:
                    currentComponent = historyView;
                    commonHeader.SetTitle("GiftHistory");
                    break;
            }
            
            unreceivedView.gameObject.SetActive(viewMode == ViewMode.UnReceived);
            historyView.gameObject.SetActive(viewMode == ViewMode.History);

            // The sort button is synced to the incoming view's flag before OnModeEnter, which may
            // fetch data and sort it with that flag.
            ToggleSortButton(currentComponent.IsSortByDesc);
            
            // モードを切り替えた後に遷移後の開始イベントを発火
            currentComponent.OnModeEnter();
        }

        public void ToggleSortButton(bool isDesc)
        {
            commonHeader.SortButton.GetComponent<OmniButton>().SwitchToggle(isDesc);
        }

        public void DisplaySortButtonBlock(bool activeFlag)
        {
            // The block overlay is optional. If the child is missing, only the button's enabled
            // state changes.
            var sortButtonBlock = commonHeader.SortButton.transform.Find("SortButtonBlock");

            if (sortButtonBlock)
            {
                sortButtonBlock.gameObject.SetActive(activeFlag);
            }
            
            // Passing true shows the block and disables the button, as the history view does when
            // its list is empty.
            commonHeader.SortButton.enabled = !activeFlag;
        }

        private void PlayStarAnimationSetting(bool starGetFlag, bool starPieceGetFlag, Vector3 startPosition, Action callbackAction)
        {
            var shopHeader = commonHeader.StarCoinWithChacterCapacity;
            var anim = shopHeader.GetComponent<HeaderStarAnimations>();
            
            // With nothing gained, the callback runs at once and the header flag is never set.
            if (!starGetFlag && !starPieceGetFlag)
            {
                callbackAction.Invoke();
                return;
            }

            shopHeader.IsGetAfterAnimation = true;
            
            // Runs the caller's callback and releases the back-key lock. Whichever animation ends
            // the sequence uses it.
            Action starDustCallback = () =>
            {
                callbackAction.Invoke();
                shopHeader.IsGetAfterAnimation = false;
            };

            if (starGetFlag)
            {
                // When both rewards are gained, the star animation only clears the flag. The
                // caller's callback is left to the star dust animation started below, so it runs
                // once.
                if (starPieceGetFlag)
                {
                    anim.StarGet(Canvas.transform, startPosition, () =>
                        {
                            shopHeader.IsGetAfterAnimation = false;
                        },
                        false);
                }
                else
                {
                    anim.StarGet(Canvas.transform, startPosition, starDustCallback, true);    
                }
            }
            // Runs for dust alone or for both. In the second case it starts right after StarGet.
            if (starPieceGetFlag)
            {
                anim.StarDustGet(Canvas.transform, startPosition, starDustCallback);
            }
        }
    }
}
