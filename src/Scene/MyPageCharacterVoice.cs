/*
 * Plays my page voice lines for a character, one at once and then one every ten minutes, stepping
 * through a cached list ordered by priority and starting over when it runs out. The cached list
 * belongs to one character at a time and is rebuilt whenever another character is asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;

namespace Minerel.Scene
{
 public class MyPageCharacterVoice : MonoBehaviour
 {
  private IDisposable timer;

  private static class Status
  {
   private static MyPageVoice instance;

   public static MyPageVoice GetInstance(Character character)
   {
    if (instance == null || !instance.Same(character))
    {
     // login is true only when nothing is cached, so Login voices are kept only in the first list
     // built after start or after a restart; switching characters builds a list without them.
     Dictionary<string, System.Func<bool>> condition = MyPageVoiceExtention.MyPageCondition(instance == null, true);

     var source = GetVoices(character)
      .Where(a => a.IsMatchCondition(condition));

     var data = source.ToList();
     instance = new MyPageVoice(new MyPageVoice.Voices(character, new LinkedList<MyPageVoice.Voice>(data)));
    }
    return instance;
   }

   public static void Reset()
   {
    instance = null;
   }

   private static IEnumerable<MyPageVoice.Voice> GetVoices(Character character)
   {
    var c = Master.CharacterCardVoice.Where(a => a.soundId == character.soundId).FilterByRarity(character.Rarity).ToVoice();
    var p = Master.CharacterProfileVoice.Where(a => a.characterProfileId == character.characterProfileId).ToVoice();
    return c.Concat(p).OrderByDescending(a => a.priority);
   }
  }

  public void PlayVoice(Character character)
  {
   if (character == null) return;
   PlayNextVoice(character);

   if (timer != null)
   {
    timer.Dispose();
    timer = null;
   }

   // Only one timer runs at a time: the previous one is disposed above, and AddTo ties this one to
   // the component's lifetime.
   timer = Observable.Interval(TimeSpan.FromMinutes(10))
    .Subscribe(_ => PlayNextVoice(character))
    .AddTo(this);
  }

  private void PlayNextVoice(Character character)
  {
   var status = Status.GetInstance(character);
   Dictionary<string, System.Func<bool>> condition = MyPageVoiceExtention.MyPageCondition(true, true);
   MyPageVoice.Voice next = status.Next(condition);
   if (next == null)
   {
    Status.Reset();
    status = Status.GetInstance(character);
    next = status.Next(condition); ///一周しちゃったらリスタート
   }

   //ちゃんと再生できるときだけ再生する。
   if (next != null)
   {
    ///止めて、再生。
    PersistentSingleton<AudioManager>.I.StopVoice();
    next.Play();
   }
  }

  private void OnDisable()
  {
   PersistentSingleton<AudioManager>.I.StopVoice();
  }
 }
}
