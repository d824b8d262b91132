/*
 * Fills the favourite-character panel from the player's my-page data: each frame it checks
 * Player.Mypage, and once a value exists and differs from the last one seen, it writes the CV
 * actor, alias, full name and small texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Manager;

namespace Minerel.Scene {
	public class FavoriteCharacter : MonoBehaviour {
		[SerializeField] Text cvActor = null;
		[SerializeField] Text characterName = null;
		[SerializeField] Text characterAsKnownAs = null;
		[SerializeField] Text characterLevel = null;
		[SerializeField] RawImage characterImage = null;

		void Start() {
			this.UpdateAsObservable()
				.Where(_ => !Player.Mypage.IsNull())
				.Select(_ => Player.Mypage.Get)
				.DistinctUntilChanged()
				.Subscribe(a =>
					{
						// This runs only when the my-page value has changed, so the texts are not
						// rewritten every frame.
						var character = a.mypage.PlayerMypageCharacter();
						CharacterProfile characterProfile = character.GetCharacterProfile();

						cvActor.text = string.Format("CV.{0}", characterProfile.cvActor);
						characterAsKnownAs.text = character.asKnownAs;
						characterName.text = characterProfile.FullName;
						characterImage.texture = character.GetCharacterSmallTexture();
					}
				);
		}
	}
}
