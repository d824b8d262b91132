using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    /// <summary>
    /// The story menu: the main and event stories, the character stories and the training stories.
    /// </summary>
    [SceneManifest("StoryListTop", ClearHistory = true, LoadingScreenType = LoadingScreen.ScreenType.Transparent)]
    public class StoryListTopScene : SceneBase<StoryListTopScene>
    {
        [SerializeField] Button mainStoryButton;
        [SerializeField] Button eventStoryButton;
        [SerializeField] Button characterStoryButton;
        [SerializeField] Button successStoryButton;

        void Start()
        {
            // The chapter lists are opened as from the top, so back steps from section to chapter.
            mainStoryButton.OnOneClick(() =>
            {
                StoryListScene.ChangeScene(StoryListScene.ViewMode.MainChapter);
            });

            eventStoryButton.OnOneClick(() =>
            {
                StoryListScene.ChangeScene(StoryListScene.ViewMode.EventChapter);
            });

            characterStoryButton.OnOneClick(() =>
            {
                StoryListCharacterScene.ChangeScene();
            });

            successStoryButton.OnOneClick(() =>
            {
                StoryListSuccessScene.ChangeScene();
            });
        }
    }
}
