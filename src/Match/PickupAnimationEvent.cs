/*
 * Receives animation events from a cut-in clip and forwards them to actions, audio and match UI
 * parts. The result and finish actions are cleared after one invocation, so each assignment fires
 * at most once. Profile voices use the profile ID set through SetCharaData.
 */
namespace Minerel.Match  {
  using UnityEngine;
  using System;

  public class PickupAnimationEvent : MonoBehaviour {

    public Action ResultEventAction;

    public Action FinishEventAction;

    // 呼ばれるのはサブのみ
    int charaGroupId;
    int characterProfileId;

    public void OnResultEventTriggered() {
      Debug.Log ("[PickupAnimationEvent] OnResultEventTriggered");

      // Cleared after it is invoked so that a repeated event does nothing until SetUp assigns it
      // again.
      if(this.ResultEventAction != null) {
        this.ResultEventAction.Invoke ();
        this.ResultEventAction = null;
      }
    }

    public void OnFinishEventTriggered() {
      Debug.Log ("[PickupAnimationEvent] OnFinishEventTriggered");

      if (this.FinishEventAction != null) {
        this.FinishEventAction.Invoke ();
        this.FinishEventAction = null;
      }
    }

    public void OnSeEventTriggered(string name) {
      Debug.Log ("[PickupAnimationEvent] OnSeEventTriggered");

      Manager.AudioManager.I.PlaySe (name);
    }

    public void SetCharaData(int groupId, int profileId) {
      this.charaGroupId = groupId;
      this.characterProfileId = profileId;
    }

    public void OnVoiceProfileEventTriggered(int cueId = 0) {
      
      // The default cue 0, or any negative cue, plays nothing.
      if (cueId <= 0)
        return;
      // characterProfileId stays 0 until SetCharaData is called.
      Manager.AudioManager.I.PlayVoiceProfile (this.characterProfileId, string.Format ("{0}{1:d3}", "voice_", cueId), false);
    }

    public void OnVoiceEventTriggered(int voiceId = 0) {
      Debug.Log ("[PickupAnimationEvent] OnVoiceEventTriggered");
    }

    public void OnHidePickupAnimUi() {
      // Hides the status and today's performance panels and plays the skill list's out animation
      // before the cut-in.
      Context.UIParts.PlayerStatus.SetActive (false);
      // ◎スキルは隠します
      Context.UIParts.TodaysPerformance.SetActive (false);
      Context.UIParts.PersonalSkillList.PlayOutAnimation ();
    }

    public void OnPlaySkillEffectPink() {
      Context.UIParts.PersonalSkillList.PlayAnimation (Data.Skill.SkillColor.Pink);
    }

    public void OnPlaySkillEffectBlue() {
      Context.UIParts.PersonalSkillList.PlayAnimation (Data.Skill.SkillColor.Blue);
    }

    public void OnPlaySkillEffectRed() {
      Context.UIParts.PersonalSkillList.PlayAnimation (Data.Skill.SkillColor.Red);
    }
  }
}
