/*
 * Shows a small character cut-in. SetCharaData puts the character's sprite and material on the
 * image and records its sound id. StartAnimation stores a callback, shows this object and displays
 * the shared CutinString label. FinishEventTriggered runs the callback, hides the object, resets
 * that label and destroys the stored material.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model.Master;
using Minerel.Manager;

namespace Minerel.Match.UI
{
	public class CutinSmall : MonoBehaviour
	{
		[SerializeField]
		private Image charaImage;
		[SerializeField]
		private Canvas charaCanvas;

		private Material charaMaterial;

		private System.Action finishCallback;

		private int soundId;

		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
		}

		public void SetCamera()
		{
			if(charaCanvas == null)
			{
				Debug.LogError("charaCanvas is null.");
				return ;
			}

			charaCanvas.worldCamera = Context.Cameras.CutinCamera;
		}

		public void SetCharaData(Character character)
		{
			Sprite sprite = character.GetCharacterSprite();
			Material material = character.GetCharacterMaterialInstance();

			// A missing image returns before the sound id is stored, so PlayCutinVoice would then
			// use the previous value.
			if (charaImage == null)
			{
				Debug.LogError("charaImage is null.");
				return;
			}

			// Sprite and material are applied only as a pair; the sound id below is recorded
			// either way.
			if (sprite != null && material != null)
			{
				charaImage.sprite = sprite;
				charaImage.material = material;
				charaMaterial = material;
			}

			soundId = character.soundId;
		}

		public void StartAnimation(System.Action callback = null)
		{
			finishCallback = callback;
			gameObject.SetActive(true);

			// Shows whichever label type CutinString currently holds, so its type must be set
			// before this call.
			Context.UIParts.CutinString.Display();
		}

		public void FinishEventTriggered()
		{
			if(finishCallback != null)
			{
				finishCallback();
			}
			gameObject.SetActive(false);

			Context.UIParts.CutinString.Reset();

			SetNull();
		}

		public void PlayCutinVoice()
		{
			// Always plays the clip formatted as "voice_018" for the stored sound id.
			PersistentSingleton<AudioManager>.I.PlayVoiceCard(soundId, string.Format("voice_{0:D3}", 18), false);
		}

		private void SetNull()
		{
			if(charaImage != null)
			{
				// A material is only ever stored when charaImage is assigned, so nesting the
				// destroy under that check still frees it.
				if(charaMaterial != null)
				{
					Destroy(charaMaterial);
					charaMaterial = null;
				}
				charaImage.material = null;
				charaImage.sprite = null;
			}
		}
	}
}
