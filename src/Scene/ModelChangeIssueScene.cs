/*
 * Declares the ModelChangeIssue scene through its SceneManifest attribute, with ClearHistory set
 * and a Transparent loading screen; the class adds no members.
 */
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Tutorial;
using UnityEngine.Serialization;

namespace Minerel.Scene
{
    [SceneManifest("ModelChangeIssue", ClearHistory = true,
        LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class ModelChangeIssueScene : SceneBase<ModelChangeIssueScene>
    {
    }
}
