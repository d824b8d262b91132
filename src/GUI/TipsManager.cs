/*
 * Declares two class attributes, each usable at most once per class and not inherited. TipsTag
 * carries a tag string, and SceneManifest carries a scene name, two history flags and a loading
 * screen type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class TipsTag : Attribute
    {
        public TipsTag(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class SceneManifest : Attribute
    {
        public SceneManifest(string sceneName)
        {
            SceneName = sceneName;
            // Scenes get the opaque screen with tips unless LoadingScreenType is set in the
            // attribute.
            LoadingScreenType = LoadingScreen.ScreenType.OpaqueWithTips;
        }

        public string SceneName { get; private set; }

        public bool ClearHistory { get; set; }

        public bool IgnoreHistory { get; set; }

        public LoadingScreen.ScreenType LoadingScreenType { get; set; }
    }
}
