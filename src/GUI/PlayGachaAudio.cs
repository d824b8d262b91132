/*
 * Plays gacha sounds: step-dependent voices for profile 1, a sound effect chosen by the
 * character's rarity, and character or profile voices by id.
 */
using UnityEngine;
using UniRx;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Scene;

namespace Minerel.GUI {
	public class PlayGachaAudio : PlayAudio {
		[HideInInspector]
		public int pattern = 0;
		public Character character;

		public void PlayVoiceByStep(int step) {
			// Each pattern from 2 to 5 speaks only at step pattern minus one. Any other pattern
			// and step pair plays nothing.
			if (pattern == 2 && step == 1) {
				AudioManager.I.PlayVoiceProfile(1, "voice_901");
			} else if (pattern == 3 && step == 2) {
				AudioManager.I.PlayVoiceProfile(1, "voice_902");
			} else if (pattern == 4 && step == 3) {
				AudioManager.I.PlayVoiceProfile(1, "voice_903");
			} else if (pattern == 5 && step == 4) {
				AudioManager.I.PlayVoiceProfile(1, "voice_904");
			}
		}

		public void PlaySeByRarity() {
			if (character == null) {
				Debug.LogError("character is null.");
				return;
			}
			switch (character.Rarity) {
			case RarityEnum.R:
				AudioManager.I.PlaySe("se_022");
				break;
			case RarityEnum.SR:
				AudioManager.I.PlaySe("se_023");
				break;
			case RarityEnum.SSR:
				AudioManager.I.PlaySe("se_024");
				break;
			// Rarities other than SR and SSR use the same sound as R.
			default:
				AudioManager.I.PlaySe("se_022");
				break;
			}
		}

		public void PlayMinerelVoiceOnce() {
			// The flag is static on GachaResultView, so every instance shares it. It stays set
			// after this plays until other code clears it.
			if (GachaResultView.MinerelVoicePlayed) {
				return;
			}

			AudioManager.I.PlayVoiceProfile(1, "voice_904");
			GachaResultView.MinerelVoicePlayed = true;
		}

		public void PlayMinerelVoice(string voiceId) {
			AudioManager.I.PlayVoiceProfile(1, voiceId);
		}

		public void PlayVoiceByCharacter(string voiceId) {
			if (character == null) {
				Debug.LogError("character is null.");
				return;
			}
			// 直でAudio曲名指定しているのでdir指定は必要ない。
			AudioManager.I.PlayVoiceCard(character.CharacterMaster.soundId, voiceId);
		}
	}
}
