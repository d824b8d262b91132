/*
 * Describes a scene to open: the scene's class, its SceneManifest attribute for the name, history
 * and loading-screen settings, and per-call SceneOption flags. LoadScene loads the scene
 * additively and records it from the sceneLoaded callback. InitializeScene then hands this intent
 * to the scene's SceneBase, and UnloadScene removes the scene. The generic subclass adds an
 * argument for the opened scene.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Minerel.GUI
{
	/// <summary>
	/// Sceneを呼び出すためのIntentクラスです。
	/// </summary>
	public class Intent
	{
		private SceneManifest manifest;

		public Intent(Type sceneType, SceneOption option = SceneOption.None)
		{
			this.SceneType = sceneType;
			this.Option = option;
			// Null when the type lacks a SceneManifest attribute, in which case every property
			// that reads manifest throws NullReferenceException.
			this.manifest = sceneType.GetCustomAttributes(typeof(SceneManifest), false).FirstOrDefault() as SceneManifest;
		}

		public Type SceneType { get; private set; }
		public SceneOption Option { get; private set; }
		public UnityEngine.SceneManagement.Scene Scene { get; private set; }

		public string SceneName {
			get { return this.manifest.SceneName;	}
		}

		public bool ClearHistory {
			get { return this.manifest.ClearHistory || (this.Option & SceneOption.ClearHistory) > 0; }
		}

		public bool IgnoreHistory {
			// Additive loads never enter history, whatever the manifest says.
			get { return this.manifest.IgnoreHistory || (this.Option & SceneOption.IgnoreHistory) > 0 || IsAdditive; }
		}

		public LoadingScreen.ScreenType LoadingScreenType {
			get { return manifest.LoadingScreenType; }
		}

		public bool IsAdditive
		{
			get { return (this.Option & SceneOption.Additive) > 0; }
		}

		// シーンをロードします。(Scene Contextを取得)
		public IEnumerator LoadScene()
		{
			if(this.Scene.isLoaded)
				yield break;

			SceneManager.sceneLoaded += this.OnLoadScene;

			var asyncLoad = SceneManager.LoadSceneAsync(this.SceneName, LoadSceneMode.Additive);
			// Activation is held back until loading reaches 0.9, the point where Unity pauses a
			// load whose activation is not allowed, and is then released.
			asyncLoad.allowSceneActivation = false;
			yield return new WaitUntil(() => (asyncLoad.progress >= 0.9f));
			asyncLoad.allowSceneActivation = true;
			yield return asyncLoad;
			// Scene is set only by OnLoadScene, so this waits until the callback has captured the
			// loaded scene.
			yield return new WaitUntil(() => this.Scene.isLoaded);
		}

		public void InitializeScene()
		{
			if(!this.Scene.isLoaded)
				return;

			var sceneBase = this.Scene.GetComponent<SceneBase>();
			if(sceneBase != null)
				sceneBase.Initialize(this);
		}

		// シーンをアンロードする。
		public void UnloadScene()
		{
			if (!this.Scene.isLoaded)
				return;

			SceneManager.UnloadScene(this.Scene);
		}

		private void OnLoadScene(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			// Takes the first scene loaded after subscribing and then unsubscribes, so later loads
			// do not overwrite it.
			this.Scene = scene;
			SceneManager.sceneLoaded -= this.OnLoadScene;
		}

		// 現在のシーンの情報をIntentとして返します。
		public static Intent CreateCurrentSceneIntent()
		{
			var currentSceneBase = UnityEngine.Object.FindObjectOfType<SceneBase>();
			if (currentSceneBase == null)
				return null;

			var intent = new Intent(currentSceneBase.GetType(), SceneOption.None);
			// Scene is filled in directly, so LoadScene on this intent returns at once and
			// UnloadScene can unload the current scene.
			intent.Scene = currentSceneBase.gameObject.scene;
			return intent;
		}
	}

	/// <summary>
	/// Intentにデータを埋め込みたい時に使います。
	/// </summary>
	public class Intent<TArgument> : Intent
	{
		public Intent(Type sceneType, TArgument argument, SceneOption option = SceneOption.None) : base(sceneType, option)
		{
			this.Argument = argument;
		}

		public TArgument Argument {get; private set; }
	}
}
