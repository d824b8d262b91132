/*
 * Exposes AudioManager playback as public instance methods so scene objects can trigger sounds. Se
 * offers a static tab-switch sound.
 */
using UnityEngine;
using Minerel.Manager;

namespace Minerel.GUI {
	public class PlayAudio : MonoBehaviour {
		public void PlaySE(string id) {
			AudioManager.I.PlaySe(id);
		}
		public void PlayBGM(string id) {
			AudioManager.I.PlayBgm(id);
		}

		public void PlayVoiceSystem(int profileId, int voiceId) {
			// The int is cast to SystemVoiceId without a check, so it must be the value of a
			// defined member.
			AudioManager.I.PlayVoiceSystem(profileId, (AudioManager.SystemVoiceId)voiceId);
		}

		public void PlayVoiceProfile(int profileId, string cueName) {
			AudioManager.I.PlayVoiceProfile(profileId, cueName);
		}

		public void PlayVoiceCard(int soundId, string cueName) {
			AudioManager.I.PlayVoiceCard(soundId, cueName);
		}
	}

	public class Se {
		public static void SwitchTab(string seId = "se_001") {
			AudioManager.I.PlaySe(seId);
		}
	}
}
