/*
 * Opens a dialog that loads a page from the static HTML server into a web view component that Show
 * adds and Hide destroys again.
 */
using System.Collections.Generic;
using Minerel.GUI.WebView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Minerel.Dialog
{
    public class HelpWebViewDialog : GUI.DialogBase<HelpWebViewDialog, Dictionary<string, string>, int>
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameObject webViewDialog;

        private WebView webView = null;

        void Start()
        {
            closeButton.onClick.AddListener(() =>
            {
                Close();
            });
        }

        public override void Show(Dictionary<string, string> textDictionary)
        {
            // Both keys are required; if either is missing, the dialog opens with its title
            // unchanged and no page loaded.
            if (textDictionary.ContainsKey("title") && textDictionary.ContainsKey("path"))
            {
                title.text = textDictionary["title"];
                webView = webViewDialog.AddComponent<WebView>();
                // A path of "faq" gives the server URL followed by "/faq".
                webView.Url = GameDefine.StaticHTMLServerUrl + "/" + textDictionary["path"];
                webView.Init(null, true);
                webView.Load();
            }
        }

        public override void Hide()
        {
            if (webView != null)
            {
                Destroy(webView);
                // Clearing the field lets a later Show add a fresh component, and a second Hide
                // does nothing.
                webView = null;
            }
        }
    }
}
