using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// Takes the links that a page in a web view posts: one starting with "http" opens outside the
    /// game, anything else is an in-game scene path.
    /// </summary>
    public static class UrlSchemeObserver
    {
        public static void OnWebViewEventReceived(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            if (message.StartsWith("http"))
            {
                Application.OpenURL(message);
            }
            else
            {
                SceneUtility.ChangeSceneByPath(message);
            }
        }
    }
}
