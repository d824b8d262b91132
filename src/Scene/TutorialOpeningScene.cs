/*
 * Plays the opening movie as its own scene. It stops the BGM, loads the prefab at
 * openingPrefabPath and instantiates an OpeningMoviePlayer under this scene's transform. When the
 * movie finishes, it calls the caller's OnSceneFinished and then returns to the previous scene.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Tutorial;
using UnityEngine;

namespace Minerel.Scene
{
	[SceneManifest("TutorialOpening")]
	public class TutorialOpeningScene : SceneBase<TutorialOpeningScene, TutorialOpeningScene.Argument>
	{
		public override void SceneStart(TutorialOpeningScene.Argument arg)
		{
			this.argument = arg;
			PersistentSingleton<AudioManager>.I.StopBgm();
			GameObject original = PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(this.openingPrefabPath, null);
			// If the prefab or player is missing, setup stops here: no finish callback is set and
			// nothing is played.
			if (original == null)
			{
				return;
			}
			this.moviePlayer = GameObjectUtil.InstantiateWith<OpeningMoviePlayer>(original, base.transform, null);
			if (this.moviePlayer == null)
			{
				return;
			}
			// The caller's callback runs before ChangePrevious, so TutorialScene can start the
			// Part A match while leaving this scene.
			this.moviePlayer.OnFinished = delegate()
			{
				if (this.argument != null && this.argument.OnSceneFinished != null)
				{
					this.argument.OnSceneFinished();
				}
				PersistentSingleton<SceneManager>.I.ChangePrevious();
			};
			this.moviePlayer.Play();
		}

		private void OnDestroy()
		{
			if (this.moviePlayer != null)
			{
				UnityEngine.Object.Destroy(this.moviePlayer);
			}
		}

		private TutorialOpeningScene.Argument argument;

		[SerializeField]
		private string openingPrefabPath;

		private OpeningMoviePlayer moviePlayer;

		public class Argument
		{
			public Action OnSceneFinished { get; set; }
		}
	}
}
