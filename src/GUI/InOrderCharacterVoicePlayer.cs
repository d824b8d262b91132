/*
 * Plays a voice for a character profile or a character's sound set, choosing the id in this order:
 * a positive override, then a fixed default when no team is loaded, otherwise a random starting
 * member of the player's team. Errors are logged with the class tag and rethrown to the caller.
 */
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.GUI
{
public class InOrderCharacterVoicePlayer : PlayAudio {
	private const int DefaultCharacterId = 1;
	private const int DefaultSoundId = 101001;

	private int _overrideProfileId;
	private int _overrideSoundId;

	public void PlayVoiceProfile(string voiceName) {
		try {
			if (_overrideProfileId > 0) {
				PlayVoiceProfile(_overrideProfileId, voiceName);
				return;
			}

			if (Player.Team.IsNull()) {
				PlayVoiceProfile(DefaultCharacterId, voiceName);
				return;
			}
		
			// Random.Range with int bounds excludes the upper bound, so this picks a
			// starting-member index from 0 to 8, and the starting-members list must hold at least
			// nine entries.
			var characterProfileId = Player.Team.Get.order.GetStartingMembers()[Random.Range(0, 9)].Character.CharacterProfileId;
			
			PlayVoiceProfile(characterProfileId, voiceName);
		} catch(System.Exception e)
		{
			Debug.LogWarning("[InOrderCharacterVoicePlayer]" + e.Message);
			throw;
		}
	}

	public void PlayVoiceCard(string voiceName) {
		try {
			if (_overrideSoundId > 0) {
				PlayVoiceCard(_overrideSoundId, voiceName);
				return;
			}
			
			if (Player.Team.IsNull()) {
				PlayVoiceCard(DefaultSoundId, voiceName);
				return;
			}
		
			var soundId = Player.Team.Get.order.GetStartingMembers()[Random.Range(0, 9)].Character.CharacterMaster.soundId;
			
			PlayVoiceCard(soundId, voiceName);
		}
		catch(System.Exception e)
		{
			Debug.LogWarning("[InOrderCharacterVoicePlayer]" + e.Message);
			throw;
		}

	}

	public void OverrideProfileId(int id) {
		_overrideProfileId = id;
	}
}
}
