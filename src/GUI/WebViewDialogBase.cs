/*
 * Dialog that shows a server page in a native web view. Show resolves the server and page path and
 * adds a WebViewObject to webViewRect's object, forwarding page messages to UrlSchemeObserver. It
 * then loads server/URL, positions the view with margins derived from the rect and the canvas
 * scale, and makes it visible. Hide destroys that component, and the close button closes the
 * dialog.
 */
namespace Minerel.GUI
{
    using UnityEngine;
    using Minerel.Manager;

    public class WebViewDialogBase<TDialog> : DialogBase<TDialog> where TDialog : WebViewDialogBase<TDialog>
    {
        protected WebViewObject view;

        [SerializeField]
        private UnityEngine.UI.Button closeButton;
        [SerializeField]
        private RectTransform webViewRect;

        private WebViewDialogData Data { get; set; }

        public string server { get; set; }
        public string URL { get; set; }
        public Canvas belongCanvas { get; set; }

        private void Start()
        {
            closeButton.OnOneClick(() => Close());
        }

        public override void Show()
        {
            if (string.IsNullOrEmpty(this.server))
            {
                this.server = GameDefine.GameServerUrl;
            }

            // この型と違う場合は、ダイアログを連続で呼び出しているなど起こりうるので、
            // 一旦null許容して、nullだったらデフォルトを使う、という実装をしているよ！
            this.Data = TempDataManager.DialogData.data as WebViewDialogData;
            // nullかURLがなければデフォルトのURLを指定する
            if (this.Data != null && !string.IsNullOrEmpty(this.Data.URL))
            {
                this.URL = this.Data.URL;
            }

            // A URL from the dialog data takes precedence over one set on the property, and if
            // neither exists Show logs and returns without creating a view, leaving view null.
            if (string.IsNullOrEmpty(this.URL))
            {
                Debug.Log(string.Format("[WebViewDialogBase] requested URL is invalid."));
                return;
            }

            belongCanvas = Canvas;

            // WebView初期化
            this.view = webViewRect.gameObject.AddComponent<WebViewObject>();
            // view.transform is webViewRect's own transform, so this reparents that object
            // directly under the dialog.
            this.view.transform.SetParent(this.gameObject.transform);

            this.view.Init(
            cb: (string message) =>
                {
                    Debug.Log("MessageFromWebView : " + message);
                    UrlSchemeObserver.OnWebViewEventReceived(message);
                });
            this.view.LoadURL(string.Format("{0}/{1}", this.server, this.URL));
            
            // Margins treat localPosition as the rect's offset from screen centre, and scaleFactor
            // converts canvas units to pixels. With width 1080, rect width 800, scale 1 and x 20,
            // the centred gap is 140, giving right 160 and left 120. They are passed in the order
            // right, bottom, left, top.
            var right = (int)(((Screen.width - (webViewRect.rect.width * belongCanvas.scaleFactor)) / 2) + (webViewRect.localPosition.x * belongCanvas.scaleFactor));
            var bottom = (int)(((Screen.height - (webViewRect.rect.height * belongCanvas.scaleFactor)) / 2) - (webViewRect.localPosition.y * belongCanvas.scaleFactor));
            var left = (int)(((Screen.width - (webViewRect.rect.width * belongCanvas.scaleFactor)) / 2) - (webViewRect.localPosition.x * belongCanvas.scaleFactor));
            var top = (int)(((Screen.height - (webViewRect.rect.height * belongCanvas.scaleFactor)) / 2) + (webViewRect.localPosition.y * belongCanvas.scaleFactor));
            this.view.SetMargins(right, bottom, left, top);
            
            this.view.SetVisibility(true);
        }

        public override void Hide()
        {
            if (this.view != null)
            {
                Destroy(this.view);
                this.view = null;
            }
        }

        public class WebViewDialogData
        {
            public string URL { get; set; }

            public WebViewDialogData()
            {
            }
        }
    }
}
