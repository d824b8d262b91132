/*
 * Holds the serializable data for a match and builds it from match-confirmation data. A Team
 * copies school details and creates one Member per character, and each Member looks up its
 * character master record and its batting and pitching voice lines. PlayerBase and Pitcher carry a
 * member ID and a list of Skill objects built from the player character's skills, each marked by
 * whether it is an unused active skill. Skill reads its name, level and max-level flag from the
 * skill master, and SetSkillType can later derive its type and color. PitchingHistory totals
 * strikeouts, hits and runs allowed from its at-bat dictionary.
 */
namespace Minerel.Match.Data {
  using UnityEngine;
  using System;
  using System.Linq;
  using System.Collections.Generic;
  using Minerel.Model;

  [Serializable]
  public class Team {

    public bool                  isPlayer;

    public  string          schoolName;
    public  int             schoolSuffix;

    public int	youthRank; // ユースランキング
    public int	teamGradeScore; // チームグレードスコア

    public ulong                 captainId;
    public Member[]              members;

    /// <summary>
    /// This constructor leaves twelve null slots, and the lookup methods below read fields of each
    /// element, so every slot must hold a Member before they are called.
    /// </summary>
    public Team(bool isPlayer) {
      this.isPlayer = isPlayer;

      members = new Member[12];
    }

    public Team(bool isPlayer, Scene.MatchConfirmationUser team) {
      this.isPlayer = isPlayer;

      schoolName = team.SchoolName;
      schoolSuffix = team.SchoolSuffix;

      youthRank = team.youthRank;
      teamGradeScore = team.teamGradeScore;

      // Members keep the order of team.characters, and the array length matches that list, so an
      // empty character list gives an empty array.
      members = new Member[team.characters.Count];

      for(int i=0; i<team.characters.Count; i++) {
        // メンバーリストにMemberを詰める
        members[i] = new Member(team.characters[i]);
      }

      // キャプテンId
      captainId = team.captainId;
    }

    // 学校名を取得します。

    public string SchoolName {
      get {
        // schoolSuffix is used directly as an index into the shared suffix table, so it must be a
        // valid index there or this getter throws.
        return this.schoolName + Manager.SharedConstants.I.schoolSuffixes[this.schoolSuffix];
      }
    }

    /// <summary>
    /// Linear scan that returns the first member whose id matches, or null when none does; callers
    /// such as the voice and cut-in code dereference the result.
    /// </summary>
    public Member GetMember(ulong memberId) {
      Member targetMember = null;
      for (int i = 0; i < members.Length; ++i) {
        if (members[i].id == memberId) {
          targetMember = members[i];
          break;
        }
      }
      return targetMember;
    }

    /// <summary>
    /// Returns the first member holding the given position, so if two members share a position only
    /// the earlier one in the array is found; null when none match.
    /// </summary>
    public Member GetMemberByPosition(Model.Position.Index position) {
      Member targetMember = null;
      for (int i = 0; i < members.Length; ++i) {
        if (members[i].position == position) {
          targetMember = members[i];
          break;
        }
      }
      return targetMember;
    }

    /// <summary>
    /// Falls back to the first member when no id equals captainId, so the result is never null for
    /// a filled array, but an empty array makes members[0] throw.
    /// </summary>
    public Member GetCaptain() {
      foreach(var member in members) {
        if(member.id == captainId) {
          return member;
        }
      }
      return members[0];
    }
  }

  [Serializable]
  public class Member {

    // ボイス用のキューIDを定義します。

    public const int CutinSmallVoiceCueId   = 18;
    /// <summary>
    /// Cue IDs that select which voice line row is read for each member in the constructor below.
    /// </summary>
    public const int CutinVoiceBattingCueId = 19;
    public const int CutinVoicePitchingCueId = 20;

    public ulong                           id;
    public int                             battingOrder;
    public int                             condition;
    public    Model.Position.Index         position;
    public int pitcherTurn;
    public int                             characterId;
    public string                          voiceBattingSerif;
    public string                          voicePitchingSerif;

    public Minerel.Model.Master.Character character;

    public BattingHistory                  battingHistory;
    public PitchingHistory                 pitchingHistory;

    public Member() {
      // 打者、投手の歴を格納するヒストリを初期化します。
      battingHistory = new BattingHistory();
      pitchingHistory = new PitchingHistory();
    }

    /// <summary>
    /// Copies the confirmation fields, then reads character.soundId, so the character ID must exist
    /// in the master; each serif is the first row matching both soundId and cue ID, or null when
    /// none exists.
    /// </summary>
    public Member(Scene.MatchConfirmationUser.MatchTeamCharacter chara) {

      // 打者、投手の歴を格納するヒストリを初期化します。
      battingHistory = new BattingHistory();
      pitchingHistory = new PitchingHistory();

      id = chara.id;
      battingOrder = chara.battingOrder;
      condition = chara.condition;
      position = (Model.Position.Index)chara.position;
      pitcherTurn = chara.pitcherTurn;
      characterId = chara.characterId;

      // マスター取得
      character = Manager.Master.Character.Get(chara.characterId);

      // 打者ボイスのセリフ取得
      voiceBattingSerif = Manager.Master.CharacterSerifInVoice.Where(
        a => a.soundId == character.soundId).Where(
        a => a.cueId == CutinVoiceBattingCueId).Select(
        a => a.serif).FirstOrDefault();

      // 投手ボイスのセリフ取得
      voicePitchingSerif = Manager.Master.CharacterSerifInVoice.Where(
        a => a.soundId == character.soundId).Where(
        a => a.cueId == CutinVoicePitchingCueId).Select(
        a => a.serif).FirstOrDefault();

    }
  }

  [Serializable]
  public class PlayerBase {
    public ulong            memberId;
    public int              skillSlots;
    /// <summary>
    /// Initialized inline so that skills is an empty list, not null, even when a constructor
    /// returns early.
    /// </summary>
    public List<Skill>      skills = new List<Skill>();
    public Model.FielderStatus beforeStatus;   // この打席前のパラメータ
    public Model.FielderStatus afterStatusStatus; // この打席後のパラメータ

    /// <summary>
    /// A null skillIds list, or a member ID with no player character, only logs an error, leaving
    /// skillSlots at 0 and skills empty.
    /// </summary>
    public PlayerBase (ulong id, List<int> skillIds) {
      memberId = id;

      if(skillIds == null){
        Debug.LogError("Skill Id is null.");
        return;
      }
      // スキルスロット取得
      var playerCharacter = Model.PlayerCharacterController.GetInstance().GetCharacterById (memberId);
      if (playerCharacter == null) {
        Debug.LogError ("[PlayerBase.MinerelModelSkill2MatchDataSkill] player character not found.");
      } else {
        skillSlots = playerCharacter.SkillSlots;

        // スキルをセット
        var skillList = MinerelModelSkill2MatchDataSkill (playerCharacter , skillIds);
        // The conversion returns null when the character has no skills, which is why the result is
        // checked before copying.
        if (skillList != null){
          foreach (var s in skillList){
            this.skills.Add (s);
          }
        }
      }
    }

    public PlayerBase (ulong id) {
      memberId = id;
    }

    /// <summary>
    /// For each owned skill, inActive is false when its ID is in activeSkillIds; otherwise it is
    /// true only for a non-passive skill found in the effect master, so passive or unknown skills
    /// count as in use.
    /// </summary>
    private List<Skill> MinerelModelSkill2MatchDataSkill (Model.Character playerCharacter, List<int> activeSkillIds) {

      var skillsList = playerCharacter.Skills.ToList();

      // Stays null until the first skill is seen, so a character with no skills yields null rather
      // than an empty list.
      List<Skill> matchSkills = null;
      foreach(var playerSkill in skillsList) {
        if (matchSkills == null) matchSkills = new List<Skill>();

        var skill = new Skill(playerSkill.skillId);
        skill.isInborn = playerSkill.isInborn;

        // アクティブスキル判定

        // 現在のスキルスロットのアクティブスキルリストに該当のスキルIDがあるか
        if (activeSkillIds.Any(n => n == playerSkill.skillId)){
          skill.inActive = false;
        } else {
          // パッシブスキルは除いて考える
          var skillMaster = Manager.Master.SkillEffect.Get(playerSkill.skillId);
          if (skillMaster != null && !skillMaster.passive){
            skill.inActive = true;
          } else {
            skill.inActive = false;
          }
        }

        // チュートリアル中の特殊なアクティブスキルの制約に対応
        if (!Tutorial.TutorialData.GetTutorialFinished () &&
          Tutorial.TutorialData.IsTutorialProgress (Tutorial.TutorialProgress.MatchPartBStart_2) &&
          Tutorial.TutorialData.IsTargetActiveSkillCharacterPartB (playerCharacter.characterId)) {
          // During that tutorial step, for a targeted character, the tutorial's own active skill
          // list replaces the decision made above.
          skill.inActive = !Tutorial.TutorialData.IsActiveSkillPartB (playerCharacter.characterId, skill.id);
        }

        matchSkills.Add (skill);
      }
      return matchSkills;
    }


    /// <summary>
    /// Overridden by Pitcher to change only the label prefix.
    /// </summary>
    public virtual string GetDebugString () {
      var result = "ID: ";

      result += memberId.ToString ();

      return result;
    }
  }

  [Serializable]
  public class Pitcher : PlayerBase {
    // スキルリスト付きのインスタンスを作成するコンストラクタ.
    public Pitcher (ulong id, List<int> skillIds) : base (id, skillIds) { }

    // ベースのIDを作成するコンストラクタ。
    public Pitcher (ulong id) : base (id) { }


    public override string GetDebugString () {
      var result = "ピッチャーID: ";

      result += memberId.ToString ();

      return result;
    }
  }

  public class Skill {
    public int id;
    public string skillName;
    public string skillLevel;
    public bool isLevelMax;
    public bool isInborn;  //true : 先天的
    public bool inActive;   // true : アクティブスキル未使用, false : アクティブスキル使用
    public Type type; //スキルタイプ
    public SkillColor skillColor; //スキルの色

    // スキルタイプ
    public enum Type : int {
      Normal,       // 後天・通常
      Rare,        // 後天・レア
      Talent,      // 先天・通常
      TalentRare,  // 先天・レア
      Bad,         // 悪癖
      UnMaster     // スカウト前の選手に表示するスキルタイプ
    }

    // スキルカラー
    public enum SkillColor : int {
      Pink, //ピンク
      Blue, //水色
      Red, //赤
    }

    /// <summary>
    /// Looks up the skill master by ID; when it is missing, the constructor logs and returns,
    /// leaving skillName and skillLevel null and isLevelMax false.
    /// </summary>
    public Skill(int skillId) {
      id = skillId;
      
      var skillMaster = Minerel.Manager.Master.Skill.Where(s => s.id == id).FirstOrDefault();
      if (skillMaster == null){
        UnityEngine.Debug.LogError ("skillMaster is Null, skillId: " + skillId);
        return;
      }

      skillName = skillMaster.title;
      skillLevel = skillMaster.level.ToString ();

      //マスターのスキル情報からレベルマックスかどうかを判定します
      var maxLevelSkill = Minerel.Manager.Master.Skill
        .Where (a => a.skillTreeId == skillMaster.skillTreeId)
        .OrderByDescending (a => a.level)
        .FirstOrDefault ();

      if (maxLevelSkill == null) {
        UnityEngine.Debug.LogError ("maxLevelSkill is Null");
      } else {
        // The skill counts as max level only when it is the highest-level entry in its skill tree
        // and is not a worry skill; for a tree with levels 1, 2 and 3, only the level 3 entry
        // qualifies.
        isLevelMax = skillMaster.id == maxLevelSkill.id && !skillMaster.isWorry;
      }
    }

    /// <summary>
    /// isInborn must be set before this call. Rarity 1 is checked first, so a rarity-1 skill is
    /// pink even if it is also a worry skill; a missing master leaves type and color at Normal and
    /// Pink.
    /// </summary>
    public void SetSkillType(int characterId) {
      var skillMaster = Minerel.Manager.Master.Skill.Where(s => s.id == id).FirstOrDefault();
      if (skillMaster == null){
        return;
      }

      if(skillMaster.rarity == 1) {
        //ピンク
        if (isInborn) {
          type = Type.TalentRare;
        } else {
          type = Type.Rare;
        }
        skillColor = SkillColor.Pink;
      } else if (skillMaster.isWorry) {
        //赤
        this.type = Type.Bad;
        skillColor = SkillColor.Red;
      } else {
        //水色
        skillColor = SkillColor.Blue;
        if (isInborn) {
          type = Type.Talent;
        } else {
          type = Type.Normal;
        }
      }
    }
  }

  [Serializable]
  public class PitchingHistory {

    public class Result {
      // アウト数
      public int numOfStrikeout;
      // ヒット数
      public int numOfHits;
      // 失点数
      public int numOfScoresLost;
    }

    /// <summary>
    /// Keyed by at-bat serial number; each value supplies the strikeout and hit flags and the
    /// points scored.
    /// </summary>
    public Dictionary<int, AtBat> history = new Dictionary<int, AtBat>();

    /// <summary>
    /// Each bool converts to 1 or 0, so the totals count strikeouts and hits, while Point adds runs
    /// directly across every recorded at-bat.
    /// </summary>
    public Result GetResult() {
      var result = new Result();

      // アウト数を集計
      foreach(var h in history) {
        result.numOfStrikeout += Convert.ToInt32(h.Value.IsStrikeOut);
        result.numOfHits += Convert.ToInt32(h.Value.IsHit);
        result.numOfScoresLost += h.Value.Point;
      }

      return result;
    }

    public Result GetResult(int serialNumber) {
      var result = new Result();

      // アウト数を集計
      foreach(var h in history) {

        // 指定した打数より後なら何もしない
        if(h.Key >= serialNumber){
          continue;
        }

        result.numOfStrikeout += Convert.ToInt32(h.Value.IsStrikeOut);
        result.numOfHits += Convert.ToInt32(h.Value.IsHit);
        result.numOfScoresLost += h.Value.Point;
      }

      return result;
    }
  }

}
