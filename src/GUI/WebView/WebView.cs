/*
 * Wraps a native web view: Awake adds a WebViewObject to the same object, and Init registers a
 * message callback and a page-load hook that runs EvaluateJsString. Load opens the escaped URL,
 * fits the native view over this RectTransform through screen margins and shows it. Enabling and
 * disabling toggle visibility, and destroying plays a sound effect and removes the WebViewObject.
 */
#pragma warning disable

namespace Minerel.GUI.WebView
{
    using System;
    using UnityEngine;
    using Minerel.Manager;

    [RequireComponent(typeof(RectTransform))]
    public class WebView : MonoBehaviour
    {
        /// <summary>
        /// Created in Awake and released in OnDestroy; Init, Load, ResetSize and the enable hooks
        /// rely on it existing.
        /// </summary>
        private WebViewObject _webViewObject;

        [SerializeField]
        private string _url = string.Empty;
        public string EvaluateJsString { get; set; }

        public Canvas RootCanvas
        {
            get
            {
                Canvas p = this.GetComponentInParent<Canvas>();
                // GetComponentInParent also matches the canvas itself, so each step starts from
                // the parent transform to reach the next enclosing canvas, stopping at a root
                // canvas.
                for (; p != null && !p.isRootCanvas; p = p.transform.parent.GetComponentInParent<Canvas>());
                return p;
            }
        }

        public Camera RootCamera
        {
            get
            {
                Canvas c = this.RootCanvas;
                if (c != null && c.worldCamera)
                {
                    return c.worldCamera;
                }

                return Camera.main;
            }
        }

        public string Url
        {
            get
            {
                return this._url;
            }

            set
            {
                // Uri.EscapeUriString percent-encodes characters such as spaces but keeps
                // separators like slash and question mark, so "a b/c?d" is stored as "a%20b/c?d";
                // a null value throws.
                this._url = Uri.EscapeUriString(value);
            }
        }


        public void Init(Action<string> cb = null, bool transparent = true)        
        {
            // The ld callback fires on each page load, so the script is injected again on every
            // navigation.
            this._webViewObject.Init(cb: cb, transparent: transparent, ld: (_) => this.EvaluateJs());
        }

        public void Load()
        {
            if (string.IsNullOrEmpty(this._url))
            {
                Debug.LogWarning("[WebView] URL is null or empty!");
				return;
            }

            Debug.Log("[WebView LoadURL] " + this._url);
            // Size is applied right after LoadURL, the injected script once the page has
            // loaded, and the view is shown last.
            this._webViewObject.LoadURL(this._url);
            this.ResetSize();
            this._webViewObject.SetVisibility(true);
        }

        private void Awake()
        {

            if (this._webViewObject == null)
            {
                this._webViewObject = this.gameObject.AddComponent<WebViewObject>();
            }
        }

        private void OnEnable()
        {
            this._webViewObject.SetVisibility(true);
        }


        private void OnDisable()
        {
            this._webViewObject.SetVisibility(false);
        }

        private void OnDestroy()
        {
            if (this._webViewObject != null)
            {
                PersistentSingleton<AudioManager>.I.PlaySe(4);
                Destroy(this._webViewObject);
                this._webViewObject = null;
            }
        }

        private void EvaluateJs()
        {
            if (!string.IsNullOrEmpty(this.EvaluateJsString))
            {
                string evalJs = this.AppendEvaluateJsPlatformSupport(this.EvaluateJsString);
                Debug.Log("[WebView EvaluateJS]\n" + evalJs);
                this._webViewObject.EvaluateJS(evalJs);
            }
        }

        public void ResetSize()
        {
            var canvas = this.RootCanvas;
            // Under a ScreenSpaceOverlay canvas the world corners are already screen pixels, so no
            // camera projection is applied.
            var cam = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : this.RootCamera;
            var corners = new Vector3[4];
            this.GetComponent<RectTransform>().GetWorldCorners(corners);
            int l = Screen.width;
            int t = Screen.height;
            int r = 0;
            int b = 0;
            foreach (var corner in corners)
            {
                var p = cam != null ? cam.WorldToScreenPoint(corner) : corner;
                l = Math.Min(l, (int)p.x);
                r = Math.Max(r, (int)p.x);
                t = Math.Min(t, (int)p.y);
                // Screen y grows upward, so t ends as the lowest edge and b as the highest; on a
                // 1080 by 1920 screen with corners spanning x 100 to 980 and y 200 to 1700, the
                // margins passed are 100, 220, 100 and 200.
                b = Math.Max(b, (int)p.y);
            }
            this._webViewObject.SetMargins(
                l,
                Screen.height - b,
                Screen.width - r,
                t
            );
        }

        private string AppendEvaluateJsPlatformSupport(string evalJs)
        {
            return evalJs;
        }
    }
}
