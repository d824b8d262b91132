/*
 * Plays card voices for a set character, for a cue and sound id pair, or for the fixed sound id 1.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.Manager;
using UniRx;

namespace Minerel.GUI {
	public class PlayCharacterVoice : PlayAudio {
		private Character character;
		private int cueId = -1;
		private int soundId = -1;
		public int CueId {
			set {
				cueId = value;
			}
		}
		public int SoundId {
			set {
				soundId = value;
			}
		}

		public void SetCharacter(Character targetCharacter) {
			character = targetCharacter;
		}

		// gameobjectから起動する為にvoidにして厳密なvoiceId指定
		public void PlayByVoiceId(string voiceId) {
			if (character == null) {
				Debug.LogError("character is null.");
				return;
			}
			AudioManager.I.PlayVoiceCard(character.CharacterMaster.soundId, voiceId);
		}

		public void PlayScoutVoice() {
			// Both ids start at -1, so nothing plays until both are set to zero or more.
			if (cueId < 0 || soundId < 0) {
				return;
			}
			// The cue is zero-padded to three digits, so cue 7 gives voice_007.
			var voiceId = $"voice_{cueId:D3}";
			AudioManager.I.PlayVoiceCard(soundId, voiceId);
		}

		public void PlayTubasaVoice(string voiceId) {
			AudioManager.I.PlayVoiceCard(1, voiceId);
		}

		public void PlayTubasaVoiceProfile(string voiceId) {
			AudioManager.I.PlayVoiceProfile(1, voiceId);
		}
	}
}
