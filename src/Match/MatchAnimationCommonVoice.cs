/*
 * Plays voice clips for the player's captain, found in the shared game data by captain ID. Cue IDs
 * become clip names as "voice_" plus a three-digit zero-padded number, so cue 15 becomes
 * "voice_015".
 */
namespace Minerel.Match {
  using UnityEngine;
  using System;
  using Minerel.Model;

  public class MatchAnimationCommonVoice : MonoBehaviour {
    
    // キャプテンの勝利ボイス
    const int ResultWinCaptainVoice1 = 15;
    const int ResultWinCaptainVoice2 = 16;

    // キャプテンのキューシートボイスを再生
    public void PlayMyCaptainProfileVoice(int cueId){
      // Assumes captainId matches a member; otherwise GetMember returns null and the next line
      // throws.
      var myCaptain = Context.GameData.playerTeam.GetMember(Context.GameData.playerTeam.captainId);
      PersistentSingleton<Manager.AudioManager>.I.PlayVoiceProfile(myCaptain.character.characterProfileId, string.Format ("{0}{1:d3}", "voice_", cueId), false);
    }

    // キャプテンのカードボイスを再生
    public void PlayMyCaptainCardVoice(int cueId) {
      var myCaptain = Context.GameData.playerTeam.GetMember(Context.GameData.playerTeam.captainId);
      PersistentSingleton<Manager.AudioManager>.I.PlayVoiceCard(myCaptain.character.soundId, string.Format ("{0}{1:d3}", "voice_", cueId), false);
    }

    public void PlayRandomMyCaptainCardVoiceResultWin() {

      var capVoices = new int[]{ResultWinCaptainVoice1, ResultWinCaptainVoice2};
      var myCaptain = Context.GameData.playerTeam.GetMember(Context.GameData.playerTeam.captainId);

      PersistentSingleton<Manager.AudioManager>.I.PlayVoiceCard(
        myCaptain.character.soundId,
        string.Format("{0}{1:d3}", "voice_", capVoices[UnityEngine.Random.Range(0,2)]),
        false);
    }
  }
}
