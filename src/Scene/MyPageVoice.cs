/*
 * Defines the voice lines played on my page and how they are picked. Extension methods turn card
 * and profile voice master rows into Voice objects carrying a condition name and priority, filter
 * card voices by rarity, and build a table mapping each condition name to a check. MyPageVoice
 * walks a linked list of voices with a one-way cursor, returning the next voice whose check passes
 * and null once the list is exhausted.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.Scene
{
 public static class MyPageVoiceExtention
 {
  public static IEnumerable<MyPageVoice.Voice> ToVoice(this IEnumerable<CharacterCardVoice> list)
  {
   return list.Select(a =>
   {
    CharacterVoiceCondition m = Master.CharacterVoiceCondition.Get(a.characterVoiceConditionId);
    // Rows whose condition id has no master entry are dropped by the Where below.
    if (m == null) return null;
    return new MyPageVoice.CardVoice(a.file, a.soundId, m.condition, m.priority);
   }).Where(a => a != null);
  }

  public static IEnumerable<MyPageVoice.Voice> ToVoice(this IEnumerable<CharacterProfileVoice> list)
  {
   return list.Select(a =>
   {
    CharacterVoiceCondition m = Master.CharacterVoiceCondition.Get(a.characterVoiceConditionId);
    if (m == null) return null;
    return new MyPageVoice.ProfileVoice(a.file, a.characterProfileId, m.condition, m.priority);
   }).Where(a => a != null);
  }


  public static IEnumerable<CharacterCardVoice> FilterByRarity(this IEnumerable<CharacterCardVoice> list, Model.RarityEnum rarity)
  {
   return list.Where(a =>
   {
    // Ultimate_I and higher rarities keep every card voice; lower ones keep only files whose text
    // after the last underscore is an integer below 10, so a file ending in _07 stays and one
    // ending in _12 or _a is dropped.
    if (rarity >= Model.RarityEnum.Ultimate_I) return true;
    string name = a.file.Split('_').LastOrDefault() ?? string.Empty;
    int voiceNumber;
    return int.TryParse(name, out voiceNumber) && voiceNumber < 10;
   });
  }


  public static Dictionary<string, System.Func<bool>> MyPageCondition(bool login, bool changed)
  {
   // The time is read once here, so the time-of-day and birthday checks compare against when the
   // table was built, while the gift and announcement checks read player data when called.
   var now = TimeManager.Now;
   int hour = now.Hour;

   var dic = new Dictionary<string, System.Func<bool>>();
   dic.Add("Always", () => true);
   dic.Add("NewGiftExists", () => !Player.Mypage.IsNull() && Player.Mypage.Get.mypage.icon.unreceivedGiftCount > 0);
   dic.Add("NewAnnouncementExists", () =>
   {
    if (Player.Mypage.IsNull()) return false;
    int[] ids = Player.Mypage.Get.mypage.announcements;
    List<int> readData = Model.Announcement.GetAnnouncementReadIdsList();
    return ids.Count(a => !readData.Contains(a)) > 0;
   });
   dic.Add("NiceToMeet", () => changed);
   dic.Add("Login", () => login);
   dic.Add("Birthday", () =>
   {
    if (Player.User.IsNull()) return false;
    var birth = BirthdayManager.GetKantokuBirthdayDateTime();
    return (birth.Month == now.Month && birth.Day == now.Day);
   });
   // The three hour ranges together cover 0 to 23 with no overlap, so exactly one time-of-day
   // condition is true.
   dic.Add("AtMorning", () => hour >= 5 && hour <= 9);
   dic.Add("AtNoon", () => hour >= 10 && hour <= 17);
   dic.Add("AtNight", () => (hour >= 18 && hour <= 23) || (hour >= 0 && hour <= 4));
   return dic;
  }
 }

 public class MyPageVoice
 {
  private readonly Voices voice;

  public MyPageVoice(Voices voice)
  {
   this.voice = voice;
  }

  public bool Same(Character character)
  {
   return voice.character.id == character.id;
  }

  /// <summary>
  /// Skips voices whose condition is missing from the table or evaluates false; each skipped voice
  /// is consumed, since the cursor only moves forward.
  /// </summary>
  public Voice Next(Dictionary<string, System.Func<bool>> conditions)
  {
   Voice next = Next();
   while (next != null && !next.IsMatchCondition(conditions)) next = Next();
   return next;
  }

  public Voice Next()
  {
   Voice msg = voice.Voice;
   voice.Next();
   return msg;
  }

  public abstract class Voice
  {
   protected string file;
   protected int id;

   public string condition { get; private set; }

   public int priority { get; private set; }

   public Voice(string file, int id, string condition, int priority)
   {
    this.file = file;
    this.id = id;
    this.condition = condition;
    this.priority = priority;
   }

   public abstract void Play();

   public bool IsMatchCondition(Dictionary<string, System.Func<bool>> conditions)
   {
    return conditions.ContainsKey(condition) && conditions[condition]();
   }
  }

  public class ProfileVoice : Voice
  {
   public ProfileVoice(string file, int id, string condition, int priority) : base(file, id, condition, priority)
   {
   }

   public override void Play()
   {
    PersistentSingleton<AudioManager>.I.PlayVoiceProfile(id, file, false);
   }
  }

  public class CardVoice : Voice
  {
   public CardVoice(string file, int id, string condition, int priority) : base(file, id, condition, priority)
   {
   }

   public override void Play()
   {
    PersistentSingleton<AudioManager>.I.PlayVoiceCard(id, file, false);
   }
  }

  public class Voices
  {
   private System.Collections.Generic.LinkedListNode<Voice> current;

   public Voices(Character c, System.Collections.Generic.LinkedList<Voice> messages)
   {
    character = c;
    current = messages.First;
   }

   public Character character { get; private set; }

   public void Next()
   {
    // Once past the last node the cursor stays null, so Voice returns null from then on; an empty
    // list starts at null.
    if (current == null) return;
    current = current.Next;
   }

   public Voice Voice
   {
    get
    {
     if (current == null) return null;
     return current.Value;
    }
   }
  }
 }
}
