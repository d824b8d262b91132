/*
 * Finds the LoadingScreen object and gives callers a Handler wrapping it, which can already be
 * shown. At startup the LoadingScreen scene is loaded additively so that this object exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Minerel.GUI;

using System;

namespace Minerel.Manager
{
	/// <summary>
	/// ModalさせたいUIの生成を管理する
	/// </summary>
	public class ModalScreenManager : PersistentSingleton<ModalScreenManager> 
	{
        static Minerel.GUI.LoadingScreen loadingScreen;
        public LoadingScreen.Handler GetLoadingHandler()
        {
            // Searched again on each call; if no active LoadingScreen is found, null is returned
            // and callers must check for it.
            loadingScreen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
            if (loadingScreen == null)
            {
                return null;
            }
            return new LoadingScreen.Handler(loadingScreen);
        }
        public LoadingScreen.Handler GetLoadingHandler(LoadingScreen.ScreenType screenType)
        {
            LoadingScreen.Handler handler = GetLoadingHandler();

            if (handler != null)
            {
                handler.Show(screenType);
            }
            return handler;
        }

        [RuntimeInitializeOnLoadMethod]
        static void InitializeLoading()
        {
            // Skipped when the loading scene is already the active one, so it is not loaded a
            // second time.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScreen")
            {
                return;
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScreen", LoadSceneMode.Additive);
        }
	}
}
