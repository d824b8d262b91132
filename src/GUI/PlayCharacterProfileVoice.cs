/*
 * Plays a profile voice for a stored character profile id, which is 0 until SetCharacterProfileId
 * is called.
 */
using UnityEngine;

namespace Minerel.GUI {
	public class PlayCharacterProfileVoice : PlayAudio {
		private int characterProfileId;

		public void SetCharacterProfileId(int id) {
			characterProfileId = id;
		}

		public void PlayByVoiceId(string voiceId) {
			PlayVoiceProfile(characterProfileId, voiceId);
		}
	}
}
