/*
 * A dialog that shows a title header and loads a URL into an embedded web view. Update keeps the
 * web view enabled only while this dialog is frontmost and not animating, so it is switched off
 * behind other dialogs and during open or close animation.
 */
using UnityEngine;
using Minerel.GUI;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI.WebView;

namespace Minerel.Dialog
{
    /// <summary>
    /// Webビューのダイアログです。
    /// プレハブのRenderCameraはSortOrderがDialogのカメラよりも奥になるようにしてください。
    /// </summary>
    public class CommonWebViewDialog : DialogBase<CommonWebViewDialog, CommonWebViewDialog.Argument, UniRx.Unit>
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private WebView webView;

        void Start()
        {
            closeButton.OnOneClick(() => Close());
        }

        // ----------------------------
        #region MonoBehaviour methods

        void Update()
        {
            webView.enabled = !NowAnimating && DialogManager.FrontDialog == this;
        }
        #endregion
        // ----------------------------

        public override void Show(Argument argument)
        {
            title.text = argument.title;
            webView.Url = argument.url;
            webView.Init(null, true);
            webView.Load();
            // When dialog animation is on, the view starts disabled, and Update turns it on once
            // the animation ends.
            webView.enabled = !AnimationEnable;
        }

        /// <summary>
        /// 表示に使う情報の構造体
        /// </summary>
        public struct Argument
        {
            /// <summary>
            /// ヘッダーのタイトル
            /// </summary>
            public string title;

            /// <summary>
            /// web表示するURL
            /// </summary>
            public string url;
        }
    }
}
