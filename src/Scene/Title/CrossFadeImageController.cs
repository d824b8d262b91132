/*
 * Shows a loading illustration picked at random from a fixed list of resource paths, each paired
 * with a profile id exposed as CurrentCharacterProfileId. FadeRight and FadeLeft step through that
 * list. Two layers are used: the back image receives the next texture, while the front holds a
 * copy of the old one that fades out and slides away to reveal it. Players who have not finished
 * the tutorial get a two-entry list instead of the full one. The isFade flag rejects overlapping
 * animations, and OnDisable clears both textures and kills the running sequence.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.Title
{

	public class CrossFadeImageController : MonoBehaviour
	{
		private const float moveHorizontal = 50f;

		[SerializeField]
		private RawImage frontImage;
		[SerializeField]
		private RawImage backImage;
		[SerializeField]
		private float fadeTime = 0.5f;

		static readonly KeyValuePair<string, int>[] pathProfileIds =
			new KeyValuePair<string, int>[]
			{
				new KeyValuePair<string, int>("LoadingImage/loadingImage_001_CP", 1), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_002_CP", 2), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_003_CP", 4), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_004_CP", 6), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_005_CP", 12), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_006_CP", 13),
				new KeyValuePair<string, int>("LoadingImage/loadingImage_007_CP", 15),
				new KeyValuePair<string, int>("LoadingImage/loadingImage_008_CP", 16), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_009_CP", 17), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_010_CP", 19), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_011_CP", 20), 
				new KeyValuePair<string, int>("LoadingImage/loadingImage_012_CP", 29), 	
			};

		static readonly KeyValuePair<string, int>[] pathProfileTutorial =
			new KeyValuePair<string, int>[]
			{
				new KeyValuePair<string, int>("LoadingImage/loadingImage_001_CP", 1),
				new KeyValuePair<string, int>("LoadingImage/loadingImage_010_CP", 19)
			};

		public int CurrentCharacterProfileId
		{
			get; private set;
		}

		void OnEnable()
		{
			Init();
		}
		void OnDisable()
		{
			frontImage.texture = null;
			backImage.texture = null;
			if (tweenSequence != null)
			{
				tweenSequence.Kill();
				tweenSequence = null;
			}
		}

		/// <summary>
		/// Each path is loaded through ResourceManager, and entries whose texture did not load are
		/// dropped, so indices refer to the filtered array. That array is rebuilt on every call.
		/// </summary>
		KeyValuePair<Texture2D, int>[] TexturesProfileIds()
		{
			if (Tutorial.TutorialData.GetTutorialFinished())
			{
				return pathProfileIds
					.Select(a =>
					{
						Texture2D texture = PersistentSingleton<Manager.ResourceManager>.I.LoadObject<Texture2D>(a.Key);
						return new KeyValuePair<Texture2D, int>(texture, a.Value);
					})
					.Where(a => a.Key).ToArray();
			}
			else
			{
				return pathProfileTutorial
					.Select(a =>
					{
						Texture2D texture = PersistentSingleton<Manager.ResourceManager>.I.LoadObject<Texture2D>(a.Key);
						return new KeyValuePair<Texture2D, int>(texture, a.Value);
					})
					.Where(a => a.Key).ToArray();
			}
		}

		void Init()
		{
			var textures = TexturesProfileIds();
			// The integer Random.Range excludes its upper bound, giving an index from 0 to
			// Length-1.
			currentIndex = UnityEngine.Random.Range(0, textures.Length);
			var tex = textures[currentIndex];
			this.backImage.texture = tex.Key;
			this.CurrentCharacterProfileId = tex.Value;
			this.frontImage.texture = this.backImage.texture;
			this.isFade = false;
		}

		public void FadeRight()
		{
			StartCoroutine(DoAnimation(FadeAnimationType.Right));
		}
		public void FadeLeft()
		{
			StartCoroutine(DoAnimation(FadeAnimationType.Left));
		}

		IEnumerator DoAnimation(FadeAnimationType fadeType)
		{
			// A call made while a fade is still running is ignored.
			if (isFade)
			{
				yield break;
			}
			isFade = true;

			var textures = TexturesProfileIds();
			if (textures.Length == 0)
			{
				yield break;
			}

			// The front takes the current back texture at full opacity, so changing the back
			// underneath stays hidden until the fade starts.
			frontImage.texture = backImage.texture;
			frontImage.color = Color.white;

			switch(fadeType)
			{
				case FadeAnimationType.Right:
					currentIndex++;
					break;
				case FadeAnimationType.Left:
					currentIndex--;
					break;
				default:
					break;
			}

			// currentIndex itself is never wrapped; Repeat maps it into range. With 12 textures,
			// -1 selects 11 and 12 selects 0.
			var tex = textures[Mathf.RoundToInt(Mathf.Repeat(currentIndex, textures.Length))];
			backImage.texture = tex.Key;
			this.CurrentCharacterProfileId = tex.Value;

			this.tweenSequence = DOTween.Sequence();
			this.tweenSequence.Append(this.frontImage.DOFade(0f, fadeTime));

			switch (fadeType)
			{
				case FadeAnimationType.Right:
					// A right step slides the old image 50 units left while it fades; a left step
					// slides it right.
					this.tweenSequence.Join(this.frontImage.rectTransform.DOLocalMoveX(-moveHorizontal, fadeTime));
					break;
				case FadeAnimationType.Left:
					this.tweenSequence.Join(this.frontImage.rectTransform.DOLocalMoveX(moveHorizontal, fadeTime));
					break;
				default:
					break;
			}

			// After the fade the front returns to the centre but stays transparent until the next
			// animation sets it white again.
			this.tweenSequence.AppendCallback(() =>
			{
				this.frontImage.rectTransform.anchoredPosition = Vector2.zero;
			});

			// isFade is cleared only once the whole sequence completes.
			yield return this.tweenSequence.WaitForCompletion();
			this.isFade = false;
		}

		bool isFade;
		int currentIndex;
		Sequence tweenSequence;

		/// <summary>
		/// Here has no case in either switch, so it takes the default branches and leaves the index
		/// and movement unchanged.
		/// </summary>
		enum FadeAnimationType
		{
			Right = 0,
			Left,
			Here
		}
	}
}
