/*
 * Fills one gacha result card from a character: background, masked art, silhouettes, profile,
 * pitcher or fielder stats, rarity icon and, for SR or higher, a monolog line with its voice cue.
 * The rarity is also written to the root animator's CardRarity parameter, which Skip reads to
 * choose where to jump. Callers hide the groups with InitHide, free the created materials with
 * DestroyMaterials, and can call Skip mid-animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class ScoutGachaResultAnimation : MonoBehaviour
	{
		[SerializeField]
		private Image bgImage;

		[SerializeField]
		private Image chara;

		[SerializeField]
		private Image charaEffect;

		[SerializeField]
		private Image silhouette;

		[SerializeField]
		private Image silhouetteLoop;

		[SerializeField]
		private Image silhouetteMakeup;

		[SerializeField]
		private Text characterMonologText;

		[SerializeField]
		private Animator rootAnimator;

		[SerializeField]
		private GameObject rarityIconRoot;

		[SerializeField]
		private PrefabPathPresenter profilePresenter;

		private GachaCharacterProfile profile;

		[SerializeField]
		private GachaPitcherStatus pitcherStatus;

		[SerializeField]
		private GachaFielderStatus fielderStatus;

		[SerializeField]
		private GameObject uiGroup;

		[SerializeField]
		private GameObject cardGroup;

		[SerializeField]
		private PlayCharacterVoice playVoice;

		private GameObject rarityIcon;

		/// <summary>
		/// Cue id that selects the gacha line among a character's voice lines.
		/// </summary>
		private const int gachaCueId = 5;

		/// <summary>
		/// Builds a new material on each call from the character's texture and mask. The caller
		/// owns it, and DestroyMaterials releases it.
		/// </summary>
		private Material GetMaskMaterial(Model.Master.Character character)
		{
			var mat = new Material(Shader.Find("Custom/SpriteWithMask"));

			mat.mainTexture = character.GetCharacterTexture();
			mat.SetTexture("_MaskTex", character.GetCharacterMaskTexture());

			return mat;
		}

		public void SetCharacter(Minerel.Model.Character character)
		{
			this.InitHide();

			bgImage.sprite = character.CharacterMaster.GetBackgroundSprite();
			chara.sprite = character.CharacterMaster.GetCharacterSprite();
			// The art and effect images each get their own material instance.
			chara.material = GetMaskMaterial(character.CharacterMaster);
			charaEffect.sprite = character.CharacterMaster.GetCharacterMaskSprite();
			charaEffect.material = GetMaskMaterial(character.CharacterMaster);
			silhouette.sprite = character.CharacterMaster.GetSilhouetteSprite();
			silhouetteLoop.sprite = character.CharacterMaster.GetSilhouetteSprite();
			silhouetteMakeup.sprite = character.CharacterMaster.GetSilhouetteSprite();

			StartCoroutine(this.SetProfile(character));

			this.playVoice.SetCharacter(character);

			// Only one of the pitcher and fielder panels is active at a time.
			if (character.IsPitcher())
			{
				this.pitcherStatus.gameObject.SetActive(true);
				this.fielderStatus.gameObject.SetActive(false);
				this.pitcherStatus.SetCharacter(character);
			}
			else
			{
				this.fielderStatus.gameObject.SetActive(true);
				this.pitcherStatus.gameObject.SetActive(false);
				this.fielderStatus.SetCharacter(character);
			}

			this.SetRarity(character.CharacterMaster.rarity);

			// Finds the line whose sound id matches the character and whose cue is the gacha cue,
			// then points the voice player at it.
			if (character.CharacterMaster.rarity >= (int)RarityEnum.SR)
			{
				var serif = Master.CharacterSerifInVoice.Where(a => a.soundId == character.CharacterMaster.soundId).Where(a => a.cueId == gachaCueId).FirstOrDefault();
				this.characterMonologText.text = serif.serif;
				this.playVoice.CueId = serif.cueId;
				this.playVoice.SoundId = serif.soundId;
			}
		}

		private IEnumerator SetProfile(Minerel.Model.Character character)
		{
			// Polls the presenter once per frame until it provides the profile; once found, the
			// profile is reused for later characters.
			while (this.profile == null)
			{
				this.profile = this.profilePresenter.GetContent<GachaCharacterProfile>();
				yield return null;
			}
			this.profile.SetCharacter(character);
		}

		private void SetRarity(int rarity)
		{
			// Removes the icon left by a previous character so icons do not stack.
			if (this.rarityIcon != null)
			{
				Destroy(this.rarityIcon);
			}

			// Set before loading, so the animator branches on rarity even when no icon prefab
			// exists for that rarity.
			this.rootAnimator.SetInteger("CardRarity", rarity);
			var path = string.Format("Prefabs/Common/RarityIcon/Pre_com_rarityicon_{0}", rarity);
			var obj = ResourceManager.I.LoadObject<GameObject>(path);
			if (obj == null)
			{
				return;
			}
			this.rarityIcon = GameObjectUtil.Instantiate(obj, this.rarityIconRoot.transform, null);
			this.rarityIcon.transform.localPosition = rarity < (int)RarityEnum.SR ? new Vector3(10f, -20f, 0f) : new Vector3(25f, -20f, 0f); // こだわりドット修正値。
			this.rarityIcon.SetActive(true);
		}

		internal void InitHide()
		{
			this.uiGroup.SetActive(false);
			this.cardGroup.SetActive(false);
		}

		internal void DestroyMaterials()
		{
			Destroy(this.chara.material);
			Destroy(this.charaEffect.material);
		}

		internal void Skip()
		{
			// Cuts instantly on layer 0 to the monolog state for SR or higher, otherwise to the
			// card voice state.
			int rarity = this.rootAnimator.GetInteger("CardRarity");
			if (rarity >= (int)RarityEnum.SR)
			{
				this.rootAnimator.CrossFade("MonologText", 0f, 0, 0f);
			}
			else
			{
				this.rootAnimator.CrossFade("PlayCardVoice", 0f, 0, 0f);
			}
		}
	}
}
