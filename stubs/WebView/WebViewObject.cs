// Stand-in for the unity-webview library (WebViewObject): a web view that keeps what it is asked to show
// (page, margins, visibility, scripts) and shows nothing, as the device has no web view here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> callback;
    private Action<string> loaded;
    private bool transparent;
    private string url;
    private readonly List<string> evaluatedScripts = new List<string>();
    private int marginLeft, marginTop, marginRight, marginBottom;
    private bool visibility;

    public void Init(Action<string> cb = null, bool transparent = false, Action<string> ld = null)
    {
        callback = cb;
        this.transparent = transparent;
        loaded = ld;
    }

    // The page counts as loaded as soon as it is asked for.
    public void LoadURL(string url)
    {
        this.url = url;
        loaded?.Invoke(url);
    }

    public void EvaluateJS(string js)
    {
        evaluatedScripts.Add(js);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }
}
