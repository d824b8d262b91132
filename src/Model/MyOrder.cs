/*
 * Holds one team's batting order as a list of TeamCharacter slots addressed by 1-based batting
 * order, computes the team's grade point and active team skills, and can rebuild the order
 * automatically from the player's roster. The constructor makes two clones of the given slots: a
 * working copy that edits change and an origin copy kept for reference, whose first grade
 * breakdown is saved as the origin values. The set and swap methods change the working list and
 * then refresh hasTeamSkillList through TeamSkillCheck. The grade changes only when
 * CalculateTeamGradePoint runs, and it caches its result on the list's JSON.
 * ReplaceRecommendComposition runs GetAutoComposition as a coroutine, puts the result in place of
 * the working list, and picks a new captain if the old one is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;
using UIWidgets;
using UniRx;
using UnityEngine;

namespace Minerel.Model
{
    public class MyOrder
    {
        /// <summary>
        /// Id of the captain character, compared against each slot's id; it is not checked against
        /// the list when set.
        /// </summary>
        private ulong captainId;

        // 計算したチーム格付け
        private int teamGradePoint;

        // 所持しているチーム編成スキルの判定
        private readonly TeamSkillCheck teamSkillCheck;

        // 打順位置
        private const int startingMemberOrderMax = 9;
        
        // ベンチ人数
        private const int benchMemberOrderMax = 3;
        
        /// メンバー入れ替えトリガー
        private const int OrderChangeTeamSkillTrigger = 0;
        /// <summary>
        /// Passed with OrderChangeTeamSkillTrigger after order and position edits; SwapPitcherTurn
        /// passes pitcherChangeTeamSkillTrigger alone.
        /// </summary>
        private const int positionChangeTeamSkillTrigger = 1;
        private const int pitcherChangeTeamSkillTrigger = 2;
        
        /// <summary>
        /// Working slots, where element i holds batting order i + 1; every public index argument is
        /// shifted down by one before use.
        /// </summary>
        private List<TeamCharacter> teamCharacterList = new List<TeamCharacter>();

        /// <summary>
        /// JSON of the list at the last full grade calculation; an identical serialization lets
        /// CalculateTeamGradePoint return the cached grade.
        /// </summary>
        private string caluclatedTeamCharacterJson = string.Empty;

        /// <summary>
        /// Grade breakdown written by the last CalculateTeamGradePoint(list) call, already divided
        /// by ten; totalStatusValue is adjusted to equal the sum of the other three.
        /// </summary>
        private int totalStatusValue;
        private int statusEvaluateValue;
        private int inbornSkillEvaluateValue;
        private int skillEvaluateValue;
        
        // 外部から呼ばれるときのデフォルト編成格付け(全スキル発動)
        private int originTotalStatusValue;
        /// <summary>
        /// Copied from the breakdown once in the constructor; they change afterwards only through
        /// the Override methods.
        /// </summary>
        private int originStatusEvaluateValue;
        private int originInbornSkillEvaluateValue;
        private int originSkillEvaluateValue;
        
        /// <summary>
        /// Clone of the constructor's input that edits don't touch; GetOriginMemberList hands out
        /// fresh clones of it.
        /// </summary>
        private List<TeamCharacter> originTeamCharacterList = new List<TeamCharacter>();
        /// <summary>
        /// Used whenever a caller passes no trigger array, so every trigger kind is checked.
        /// </summary>
        private readonly int[] allTeamSkillTrigger = {0, 1, 2, 3};
        /// <summary>
        /// Maps sort rank to batting order in GetAutoComposition: ranks 0, 1 and 2 bat 4th, 3rd and
        /// 5th, ranks 3 and 4 lead off as 1st and 2nd, ranks 5 to 8 bat 6th to 9th, and ranks 9 to
        /// 11 become bench slots 10 to 12.
        /// </summary>
        private readonly List<int> autoCompositionOrder = new List<int>(){4, 3, 5,  1, 2, 6, 7, 8, 9,10,11,12 };
        
        /// <summary>
        /// Result of the last TeamSkillCheck run; each recalculation replaces it with a new list.
        /// </summary>
        private List<int> hasTeamSkillList = new List<int>();

        /// <summary>
        /// Order in which GetAutoComposition ranks positions; its twelve entries also fix the
        /// twelve slots the auto composition fills.
        /// </summary>
        private static readonly Position.Index[] positionEmphasis =
        {
            Position.Index.Starting,
            Position.Index.Catcher,
            Position.Index.ShortStop,
            Position.Index.Second,
            Position.Index.Center,
            Position.Index.Third,
            Position.Index.First,
            Position.Index.Right,
            Position.Index.Left,
            Position.Index.Receiver,
            Position.Index.Closer,
            Position.Index.Bench,
        };
        
        public MyOrder(List<TeamCharacter> teamCharacters, ulong captainId)
        {
            // Both lists hold their own clones, so later edits here never reach the caller's
            // TeamCharacter objects or each other.
            this.teamCharacterList = new List<TeamCharacter>(teamCharacters.Select(a => a.Clone()));
            this.originTeamCharacterList = new List<TeamCharacter>(teamCharacters.Select(a => a.Clone()));
            CaptainId = captainId;
            teamSkillCheck = new TeamSkillCheck();
            // Must run before the origin fields are copied, since it fills the breakdown fields
            // they are taken from.
            CalculateTeamGradePoint();
            originTotalStatusValue = totalStatusValue;
            originStatusEvaluateValue = statusEvaluateValue;
            originInbornSkillEvaluateValue = inbornSkillEvaluateValue;
            originSkillEvaluateValue = skillEvaluateValue;
        }
        
        public ulong CaptainId
        {
            get { return captainId; }
            set
            {
                captainId = value;
            }
        }

        public int TeamGradePoint
        {
            get { return teamGradePoint; }
        }

        /// <summary>
        /// Returns the live working list, so changes made by callers skip the team-skill refresh
        /// and the grade cache check.
        /// </summary>
        public List<TeamCharacter> TeamCharacterList
        {
            get { return teamCharacterList; }
        }

        public List<int> HasTeamSkillList => hasTeamSkillList;

        public int OriginTotalStatusValue
        {
            get { return originTotalStatusValue ; }
        }

        public int TotalStatusValue
        {
            get { return totalStatusValue ; }
        }

        public int OriginStatusEvaluateValue
        {
            get { return originStatusEvaluateValue ; }
        }

        public int StatusEvaluateValue
        {
            get { return statusEvaluateValue; }
        }

        public int OriginInbornSkillEvaluateValue
        {
            get { return originInbornSkillEvaluateValue ; }
        }

        public int InbornSkillEvaluateValue
        {
            get { return inbornSkillEvaluateValue; }
        }

        public int OriginSkillEvaluateValue
        {
            get { return originSkillEvaluateValue ; }
        }

        public int SkillEvaluateValue
        {
            get { return skillEvaluateValue; }
        }

        public void OverrideOriginTotalStatusValue(int overridePoint)
        {
            originTotalStatusValue = overridePoint;
        }

        public void OverrideOriginStatusEvaluateValue(int overridePoint)
        {
            originStatusEvaluateValue = overridePoint;
        }

        public void OverrideOriginInbornSkillEvaluateValue(int overridePoint)
        {
            originInbornSkillEvaluateValue = overridePoint;
        }

        public void OverrideOriginSkillEvaluateValue(int overridePoint)
        {
            originSkillEvaluateValue = overridePoint;
        }

        /// <summary>
        /// Stores the given list itself, not a clone; GetOriginMemberList still clones on every
        /// read.
        /// </summary>
        public void OverrideOriginTeamCharacterList(List<TeamCharacter> overrideList)
        {
            originTeamCharacterList = overrideList;
        }

        public List<TeamCharacter> GetTeamCharacterSaveList()
        {
            // Drops empty slots (id 0) but returns the live entries, not clones.
            return teamCharacterList.Where(a => a.id != 0).ToList();
        }

        public List<TeamCharacter> GetStartingMemberList()
        {
            return teamCharacterList.Where(a => a.IsBenchMember == false).ToList();
        }

        public List<TeamCharacter> GetBenchMemberList()
        {
            return teamCharacterList.Where(a => a.IsBenchMember == true).ToList();
        }

        public List<TeamCharacter> GetOriginMemberList()
        {
            // 格付けクローンのオリジン
            return originTeamCharacterList.Select(a => a.Clone()).ToList();
        }

        /// <summary>
        /// Empties every slot but keeps each slot's position and battingOrder; the breakdown fields
        /// and JSON cache stay as they were, so the next CalculateTeamGradePoint sees a changed
        /// list and recomputes.
        /// </summary>
        public void ClearOrder()
        {
            foreach (var a in teamCharacterList)
            {
                a.id = 0;
                a.pitcherTurn = 0;
            }
            teamGradePoint = 0;
        }

        public TeamCharacter GetOrderCharacter(int battingOrderIndex)
        {
            // Out-of-range orders get a new, detached TeamCharacter, so writing to it changes
            // nothing in the team.
            if (battingOrderIndex > teamCharacterList.Count || battingOrderIndex <= 0) return new TeamCharacter();
            return teamCharacterList[battingOrderIndex - 1];
        }

        public TeamCharacter GetCaptainCharacter()
        {
            // Matches on id alone; when captainId is 0 and a slot is empty, that empty slot is
            // what comes back.
            var character = teamCharacterList.FirstOrDefault(a => a.id == captainId);
            if (!character.IsNull()) return character;
            return new TeamCharacter();
        }

        public bool IsPitcher(int battingOrderIndex)
        {
            bool isPithcer;
            // Any exception, such as an out-of-range index or a failure inside the character
            // lookup, is turned into false.
            try
            {
                isPithcer = teamCharacterList[battingOrderIndex - 1].Character.IsPitcher();
            }
            catch
            {
                isPithcer = false;
            }

            return isPithcer;
        }

        public void SetOrderCharacter(int battingOrderIndex, ulong id)
        {
            if (battingOrderIndex > teamCharacterList.Count || battingOrderIndex <= 0) return;
            teamCharacterList[battingOrderIndex - 1].id = id;
            
            // ピッチャー判定
            if (id == 0)
            {
                teamCharacterList[battingOrderIndex - 1].pitcherTurn = 0;
            }
            
            CalculateTeamSkillMemberList(new[]{OrderChangeTeamSkillTrigger, positionChangeTeamSkillTrigger});
        }

        public bool SwapCharacter(int battingOrderIndex1, int battingOrderIndex2)
        {
            // Both orders must lie in 1..Count; a rejected swap returns false and leaves the list
            // and skills as they were.
            if (Mathf.Max(battingOrderIndex1, battingOrderIndex2) > teamCharacterList.Count || Mathf.Min(battingOrderIndex1, battingOrderIndex2) <= 0) return false;

            if (IsIllegalSwap(battingOrderIndex1, battingOrderIndex2)) return false;
            // 入れ替え
            var change = teamCharacterList[battingOrderIndex1 - 1].Clone();
            teamCharacterList[battingOrderIndex1 - 1] = teamCharacterList[battingOrderIndex2 - 1].Clone();
            teamCharacterList[battingOrderIndex2 - 1] = change.Clone();
            // 入れ替え時の打順データを変更
            teamCharacterList[battingOrderIndex1 - 1].battingOrder = battingOrderIndex1;
            teamCharacterList[battingOrderIndex2 - 1].battingOrder = battingOrderIndex2;

            // ベンチが絡む場合はポジションも入れ替える
            if (Mathf.Max(battingOrderIndex1, battingOrderIndex2) > startingMemberOrderMax)
            {
                SwapPosition(battingOrderIndex1, battingOrderIndex2);  
            }
            else
            {
                CalculateTeamSkillMemberList(new []{OrderChangeTeamSkillTrigger ,positionChangeTeamSkillTrigger});
            }

            return true;
        }

        public void SwapPitcherTurn(int battingOrderIndex1, int battingOrderIndex2, Position.PitcherTurn pitcherTurn = Position.PitcherTurn.None)
        {
            if (Mathf.Max(battingOrderIndex1, battingOrderIndex2) > teamCharacterList.Count || Mathf.Min(battingOrderIndex1, battingOrderIndex2) <= 0) return;

            // None exchanges both pitcherTurn values whole. Any other flag is toggled in both
            // slots: when only one slot had it, it moves to the other; when both or neither had
            // it, both flip.
            if (pitcherTurn == Position.PitcherTurn.None)
            {
                // 全入れ替え
                var change = teamCharacterList[battingOrderIndex1 - 1].pitcherTurn;
                teamCharacterList[battingOrderIndex1 - 1].pitcherTurn = teamCharacterList[battingOrderIndex2 - 1].pitcherTurn;
                teamCharacterList[battingOrderIndex2 - 1].pitcherTurn = change;

            }
            else
            {
                // 指定の登板順ならXOR
                teamCharacterList[battingOrderIndex1 - 1].pitcherTurn = (int) teamCharacterList[battingOrderIndex1 - 1].PitcherTurn ^ (int) pitcherTurn;
                teamCharacterList[battingOrderIndex2 - 1].pitcherTurn = (int) teamCharacterList[battingOrderIndex2 - 1].PitcherTurn ^ (int) pitcherTurn;
            }
            
            CalculateTeamSkillMemberList(new []{pitcherChangeTeamSkillTrigger});
        }
        
        /// <summary>
        /// Writes the turn directly, with no bounds check and no team-skill refresh.
        /// </summary>
        public void OverwritePitcherTurn(int battingOrder, Position.PitcherTurn pitcherTurn)
        {
            teamCharacterList[battingOrder - 1].pitcherTurn = (int) pitcherTurn;
        }

        public void SwapPosition(int battingOrderIndex1, int battingOrderIndex2)
        {
            if (Mathf.Max(battingOrderIndex1, battingOrderIndex2) > teamCharacterList.Count || Mathf.Min(battingOrderIndex1, battingOrderIndex2) <= 0) return;

            // ポジション入れ替え
            var position = teamCharacterList[battingOrderIndex1 - 1].Clone().position;
            teamCharacterList[battingOrderIndex1 - 1].position = teamCharacterList[battingOrderIndex2 - 1].Clone().position;
            teamCharacterList[battingOrderIndex2 - 1].position = position;
            
            CalculateTeamSkillMemberList(new []{OrderChangeTeamSkillTrigger ,positionChangeTeamSkillTrigger});
        }

        /// <summary>
        /// Returns true when the swap must be refused. A swap between two starters or between two
        /// bench slots is always allowed; a starter-bench swap is refused when exactly one side
        /// counts as a pitcher.
        /// </summary>
        private bool IsIllegalSwap(int battingOrder1, int battingOrder2)
        {
            // スイッチ禁止判定
            var isNotDuringMemberIn = teamCharacterList[battingOrder1-1].IsBenchMember ^ teamCharacterList[battingOrder2-1].IsBenchMember;
            
            // Charaおらんとき→パートナーがピッチャー ×パートナーが補助 ○パートナーがリリーフ
            bool isPitcher1 = teamCharacterList[battingOrder1 - 1].id != 0 ? teamCharacterList[battingOrder1 - 1].Character.IsPitcher() : teamCharacterList[battingOrder1 - 1].Position == Position.Index.Pitcher || teamCharacterList[battingOrder1 - 1].Position == Position.Index.Bench;
            // An empty second slot counts as a pitcher when its position is Pitcher, or when it is
            // Bench and the first slot counted as a pitcher.
            bool isPitcher2 = teamCharacterList[battingOrder2 - 1].id != 0 ? teamCharacterList[battingOrder2 - 1].Character.IsPitcher() : teamCharacterList[battingOrder2 - 1].Position == Position.Index.Pitcher || (isPitcher1 && teamCharacterList[battingOrder2 - 1].Position == Position.Index.Bench);

            bool isPitcherSwitch = isPitcher1 ^ isPitcher2;
            
            return !isNotDuringMemberIn ? false : isPitcherSwitch;
        }

        public int CalculateTeamGradePoint()
        {
            // The serialized list is the cache key, so any change to a serialized field forces a
            // recalculation. The key is taken before the overload runs FocusPitcherTurn, so if
            // that changes a pitcher turn, the next call sees a different string and calculates
            // once more.
            var jsonString = JsonWriter.Serialize(teamCharacterList);
            Debug.Log(jsonString);
            if (jsonString == caluclatedTeamCharacterJson) return teamGradePoint;
            teamGradePoint = CalculateTeamGradePoint(teamCharacterList);
            caluclatedTeamCharacterJson = jsonString;
            return teamGradePoint;
        }

        /// <summary>
        /// Works on the given list but always writes the instance breakdown fields, even when the
        /// list is not the working one. It also narrows the pitcherTurn of the given entries
        /// through FocusPitcherTurn.
        /// </summary>
        public int CalculateTeamGradePoint(List<TeamCharacter> teamCharacterList)
        {
            totalStatusValue = 0;
            statusEvaluateValue = 0;
            inbornSkillEvaluateValue = 0;
            skillEvaluateValue = 0;
            
            foreach (var a in teamCharacterList)
            {
                int total;
                int status;
                int inbornSkill;
                int skill;
                total = status = inbornSkill = skill = 0;

                // 空は計算しない
                if (a.id == 0) continue;
                
                var character = a.Character;
                // A slot with a pitcher turn is rated at the role that turn maps to, not at its
                // own position: Starter at Starting, Relief at Receiver, Stopper at Closer. Any
                // other narrowed turn matches none of these and adds nothing.
                if (a.pitcherTurn > 0) 
                {
                    FocusPitcherTurn(a);
                    if (a.PitcherTurn == Position.PitcherTurn.Starter)
                    {
                        total += character.GetTotalEvaluateValueWithOut(out status, out inbornSkill, out skill, a.pitcherTurn > 0, Position.Index.Starting, OrderRecommendEnum.Balance);
                    }
                    else if (a.PitcherTurn == Position.PitcherTurn.Relief) {
                        total += character.GetTotalEvaluateValueWithOut(out status, out inbornSkill, out skill, a.pitcherTurn > 0,Position.Index.Receiver, OrderRecommendEnum.Balance);
                    }
                    else if (a.PitcherTurn == Position.PitcherTurn.Stopper) {
                        total += character.GetTotalEvaluateValueWithOut(out status, out inbornSkill, out skill, a.pitcherTurn > 0,Position.Index.Closer, OrderRecommendEnum.Balance);
                    }
                }
                else
                {
                    total += character.GetTotalEvaluateValueWithOut(out status, out inbornSkill, out skill, a.pitcherTurn > 0, a.Position, OrderRecommendEnum.Balance);
                }
                
                // Bench slots count half, rounded up, in the total and in each part: 125 becomes
                // 63.
                if (a.IsBenchMember)
                {
                    total = Mathf.CeilToInt(total / 2f);
                    status = Mathf.CeilToInt(status / 2f);
                    inbornSkill = Mathf.CeilToInt(inbornSkill / 2f);
                    skill = Mathf.CeilToInt(skill / 2f);
                }

                totalStatusValue += total;
                statusEvaluateValue += status;
                inbornSkillEvaluateValue += inbornSkill;
                skillEvaluateValue += skill;
            }
            // Each sum is divided by ten and rounded up, so 1234 becomes 124.
            totalStatusValue = Mathf.CeilToInt(totalStatusValue / 10f);
            statusEvaluateValue = Mathf.CeilToInt(statusEvaluateValue / 10f);
            inbornSkillEvaluateValue = Mathf.CeilToInt(inbornSkillEvaluateValue / 10f);
            skillEvaluateValue = Mathf.CeilToInt(skillEvaluateValue / 10f);
            
            // 端数を総戦力から差し引き、内訳の合計に合わせる
            var remaining = totalStatusValue - (statusEvaluateValue + inbornSkillEvaluateValue + skillEvaluateValue);
            totalStatusValue -= remaining;

            return totalStatusValue;
        }

        public bool IsCaptainBattingOrder(int battingOrderIndex)
        {
            if (battingOrderIndex > teamCharacterList.Count || battingOrderIndex <= 0) return false;
            return teamCharacterList[battingOrderIndex - 1].id == captainId;
        }

        public void CalculateTeamSkillMemberList(int[] trigger=null)
        {
            // With no triggers given, all four trigger kinds are checked.
            if (trigger.IsNull()) trigger = allTeamSkillTrigger;
            hasTeamSkillList = teamSkillCheck.GetAffectTeamSkillList(teamCharacterList, trigger);
        }
        
        public List<int> GetTeamSkillList(int[] trigger = null)
        {
            if(trigger.IsNull()) trigger = allTeamSkillTrigger;
            CalculateTeamSkillMemberList(trigger);
            return HasTeamSkillList;
        }

        public IEnumerator ReplaceRecommendComposition(OrderRecommendEnum recommendEnum, Action<bool> inProgress)
        {
            var characterList = new List<TeamCharacter>();
            // The flag is set true before the auto composition starts and false only inside the
            // subscription, after the new list is in place.
            inProgress(true);
            yield return Observable.FromCoroutine(() => GetAutoComposition(recommendEnum, x => characterList = x)).Subscribe(_ =>
            {
                Debug.Log("キャラ順");
                foreach (var chara in characterList)
                {
                    // Logging stops at the first empty slot.
                    if (chara.id == 0) break;
                    Debug.Log($"{chara.battingOrder}番 {chara.Position.ToString()}{chara.Character.CharacterMaster.Rarity.ToString()}{chara.Character.ProfileMaster.FullName} point:{chara.Character.GetTotalEvaluateValue(chara.pitcherTurn > 0, chara.Position, recommendEnum)}");   
                }
                
                // Takes the generated list as the working list without recomputing the grade or
                // the team-skill list, and without touching the origin values.
                teamCharacterList = characterList;

                var hasCaptain = teamCharacterList.Any(mem => mem.id == captainId);
                if (!hasCaptain)
                {
                    // When the old captain is absent, the new one is the filled slot with the
                    // highest Rarity minus awakedCount. Ties go to the lower CharacterProfileId,
                    // then to the higher characterId.
                    var captain = teamCharacterList
                        .Where(mem => mem.id != 0)
                        .OrderByDescending(mem => mem.Character.Rarity - mem.Character.awakedCount)
                        .ThenBy(mem => mem.Character.CharacterProfileId)
                        .ThenByDescending(mem => mem.Character.characterId)
                        .First();

                    captainId = captain == null ? 0 : captain.id;
                }

                inProgress(false);
            });
        }

        /// <summary>
        /// Narrows a combined turn value to a single turn, changing the passed entry in place. A
        /// slot at the Pitcher position becomes Starter; otherwise the Relief bit wins over the
        /// Stopper bit; values with neither bit stay as they are.
        /// </summary>
        private void FocusPitcherTurn(TeamCharacter teamCharacter)
        {
            var pitcherTurn = teamCharacter.PitcherTurn;
            if (teamCharacter.id == 0 || pitcherTurn == Position.PitcherTurn.None) return;
            if (teamCharacter.Position == Position.Index.Pitcher) {
                teamCharacter.pitcherTurn = (int) Position.PitcherTurn.Starter;
            } else if ((pitcherTurn & Position.PitcherTurn.Relief) > 0)  {
                teamCharacter.pitcherTurn = (int) Position.PitcherTurn.Relief;    
            } else if ((pitcherTurn & (Position.PitcherTurn.Stopper)) > 0)  {
                teamCharacter.pitcherTurn = (int) Position.PitcherTurn.Stopper;   
            }
        }

        /// <summary>
        /// Builds a full twelve-slot order from every non-material character the player owns. First
        /// each position in positionEmphasis is ranked. Then slots are filled greedily, the
        /// strongest top candidate taken each time and its whole group removed. Finally the nine
        /// starters get batting orders from their fielding stats. It yields between steps to spread
        /// the work across frames.
        /// </summary>
        private IEnumerator GetAutoComposition(OrderRecommendEnum recEnum, Action<List<TeamCharacter>> callback)
        {
            // 格付け順に並び替え
            var rateedOrder = new List<TeamCharacter>();
            // 打順に並び替えたもの
            var sortedOrder = new List<TeamCharacter>();
            var charactersList =  Minerel.Manager.Player.Character.Characters.Where(a=>a.CharacterMaster.IsMaterial() == false).ToList();

            // Position毎の格付け
            var positionRankDic = new Dictionary<Position.Index, List<Character>>();
            for (int posNum = 1;posNum <= positionEmphasis.Length ;posNum++)
            {
                // Ranking stops once posNum exceeds the number of distinct groupIds, so there are
                // never more ranked positions than distinct characters to fill them. The slots
                // beyond that become empty bench entries later.
                if(charactersList.Select(a => a.CharacterMaster.groupId).Distinct().Count() < posNum) break;
                
                var positionEmphasisIndex = positionEmphasis[posNum - 1];
                var positionIndex = positionEmphasis[posNum - 1];
                
                // ポジション格付け
                if (positionEmphasisIndex is Position.Index.Receiver)
                {
                    // Relief needs pitchers from at least two distinct groups and Closer needs at
                    // least three; with fewer, that slot is ranked as a Bench slot while still
                    // keyed under Receiver or Closer.
                    if (charactersList.Where(a=>a.IsPitcher()).Select(a => a.CharacterMaster.groupId).Distinct().Count() < 2) positionIndex = Position.Index.Bench;
                }
                if (positionEmphasisIndex is Position.Index.Closer)
                {
                    if (charactersList.Where(a=>a.IsPitcher()).Select(a => a.CharacterMaster.groupId).Distinct().Count() < 3) positionIndex = Position.Index.Bench;
                }

                // Decided from the possibly substituted index, so a Receiver slot downgraded to
                // Bench ranks non-pitchers.
                var isPitcher = positionIndex.IsAnyEquals(Position.Index.Pitcher, Position.Index.Starting,
                    Position.Index.Receiver, Position.Index.Closer);

                var isSpecialOrderRecommend = recEnum.IsAnyEquals(
                    OrderRecommendEnum.Flower
                    , OrderRecommendEnum.Butterfly
                    , OrderRecommendEnum.Wind
                    , OrderRecommendEnum.Moon);

                var characIndexDic = new List<Character>();
                if (isPitcher)
                {
                    // Pitcher slots rank only pitchers, bench slots under the four element
                    // recommendations rank everyone, and all other slots rank only non-pitchers,
                    // each list sorted by evaluation for that slot, highest first.
                    characIndexDic = charactersList.Where(a=>a.IsPitcher()).OrderByDescending(a => a.GetTotalEvaluateValue(isPitcher, positionIndex, recEnum)).ToList();
                }
                else if(isSpecialOrderRecommend && positionIndex == Position.Index.Bench) // スペシャルオーダーはピッチャー以外適当や。
                {
                    characIndexDic = charactersList.OrderByDescending(a => a.GetTotalEvaluateValue(isPitcher, positionIndex, recEnum)).ToList();
                }
                else
                {
                    characIndexDic = charactersList.Where(a=>a.IsPitcher() == false).OrderByDescending(a => a.GetTotalEvaluateValue(isPitcher, positionIndex, recEnum)).ToList();
                }
                
                // スペシャルオーダーは属性で並び替え
                if (isSpecialOrderRecommend)
                {
                    // Regroups the ranked list by element while keeping the rating order inside
                    // each group.
                    characIndexDic = GetElementFilterCharacter(characIndexDic, recEnum).ToList();
                }
                // Keyed by the original emphasis entry, so the second phase can still tell
                // Receiver and Closer apart from Bench.
                positionRankDic.Add(positionEmphasisIndex, characIndexDic);
                yield return null;
            }
            
            var count = positionRankDic.Count;
            for (int i = 0; i < positionEmphasis.Length; i++)
            {
                // Once every ranked position is used, the rest of the twelve slots are filled with
                // empty entries carrying only their batting order.
                if (i >= count)
                {
                    // 残りはベンチ
                    var benchOrder = new TeamCharacter();
                    benchOrder.id = 0;
                    benchOrder.position = 0;
                    benchOrder.pitcherTurn = 0;
                    benchOrder.battingOrder = i + 1;
                    rateedOrder.Add(benchOrder);
                    continue;
                }
                // ポジション格付けの一番格付けが高い
                var index = 0;
                var positionOrderList = positionRankDic.Keys.ToList();
                var targetPosition = 0;
                var maxCharRating = 0;
                // Picks the position whose top candidate rates highest. The comparison is strict
                // and starts at zero, so ties keep the earlier key, and if no rating is above zero
                // the first key wins.
                for (int kLoop = 0; kLoop < positionOrderList.Count; kLoop++)
                {
                    var ind = positionOrderList[kLoop];
                    var topOrderChar = positionRankDic[positionOrderList[kLoop]].First();
                    if(topOrderChar == null) continue;
                    
                    var ignorePosition = ind;
                    // A Receiver or Closer list ranked as Bench can have a non-pitcher on top;
                    // that candidate is rated as a bench player.
                    if (ind.IsAnyEquals(Position.Index.Receiver, Position.Index.Closer) &&  topOrderChar.IsPitcher() == false)
                    {
                        ignorePosition = Position.Index.Bench;
                    }
                    
                    targetPosition = topOrderChar.GetTotalEvaluateValue(topOrderChar.IsPitcher(), ignorePosition, recEnum);
                    
                    if (targetPosition > maxCharRating)
                    {
                        index = kLoop;
                        maxCharRating = targetPosition;
                    }
                }

                // indexのキャラ格付け1位をチームに。
                var characOrder = new TeamCharacter();
                var topChar = positionRankDic[positionOrderList[index]].First();
                characOrder.id = topChar.id;
                characOrder.position = (int)positionOrderList[index];
                // Starting and Pitcher become the Pitcher position with a Starter turn; Receiver
                // and Closer become bench slots with Relief and Stopper turns. A non-pitcher
                // picked for any of these gets no turn.
                if (positionOrderList[index].IsAnyEquals(Position.Index.Starting, Position.Index.Pitcher))
                {
                    characOrder.position = (int) Position.Index.Pitcher;
                    characOrder.pitcherTurn = topChar.IsPitcher() ? (int)Position.PitcherTurn.Starter : 0;
                }
                else if (positionOrderList[index] == Position.Index.Receiver)
                {
                    characOrder.position = (int) Position.Index.Bench;
                    characOrder.pitcherTurn = topChar.IsPitcher() ? (int) Position.PitcherTurn.Relief : 0;
                }
                else if (positionOrderList[index] == Position.Index.Closer)
                {
                    characOrder.position = (int) Position.Index.Bench;
                    characOrder.pitcherTurn = topChar.IsPitcher() ? (int) Position.PitcherTurn.Stopper : 0;
                }
                characOrder.battingOrder = i + 1;
                // このキャラを取り除いて。
                positionRankDic.Remove(positionOrderList[index]);

                // Every character sharing the chosen one's groupId is removed from all remaining
                // rankings, so no group fills two slots. Indices are removed from highest to
                // lowest so the earlier ones stay valid.
                var evolutionGroupId = topChar.CharacterMaster.groupId;
                foreach (var posRank in positionRankDic)
                {
                    var indexList = posRank.Value
                        .Select((character, ind) => new {Param = character, Index = ind})
                        .Where(a => a.Param.CharacterMaster.groupId == evolutionGroupId).Select(a => a.Index);
                    indexList
                        .OrderByDescending(a => a)
                        .ForEach(a => posRank.Value.RemoveAt(a));
                }

                rateedOrder.Add(characOrder);
                yield return null;
            }

            yield return true;

            // スタメン
            var startingOrder = rateedOrder.Where(a => a.IsBenchMember == false).ToList();
            // ミート+パワー上位
            startingOrder = startingOrder.OrderByDescending(a => (a.Character.FielderStatus.meet + a.Character.FielderStatus.power) * a.GetPositionCoefficient()).ToList();
            sortedOrder.Add(startingOrder[0]);
            sortedOrder.Add(startingOrder[1]);
            sortedOrder.Add(startingOrder[2]);
            startingOrder.RemoveAt(2);
            startingOrder.RemoveAt(1);
            startingOrder.RemoveAt(0);
            // ミート+走力上位
            startingOrder = startingOrder.OrderByDescending(a => (a.Character.FielderStatus.meet + a.Character.FielderStatus.agility) * a.GetPositionCoefficient()).ToList();
            sortedOrder.Add(startingOrder[0]);
            sortedOrder.Add(startingOrder[1]);
            startingOrder.RemoveAt(1);
            startingOrder.RemoveAt(0);
            // 残り
            startingOrder = startingOrder.OrderByDescending(a => (a.Character.FielderStatus.meet + a.Character.FielderStatus.power + a.Character.FielderStatus.agility) * a.GetPositionCoefficient()).ToList();
            sortedOrder.Add(startingOrder[0]);
            sortedOrder.Add(startingOrder[1]);
            sortedOrder.Add(startingOrder[2]);
            sortedOrder.Add(startingOrder[3]);
            startingOrder.RemoveAt(3);
            startingOrder.RemoveAt(2);
            startingOrder.RemoveAt(1);
            startingOrder.RemoveAt(0);
            // ベンチ
            sortedOrder.AddRange(rateedOrder.Where(a => a.IsBenchMember));
            
            //　並び替え格付け打順
            for (int i = 0; i < sortedOrder.Count; i++)
            {
                // Rank i is given autoCompositionOrder[i]: for example, rank 0 bats 4th and rank 3
                // bats 1st. The list is then re-sorted into batting order, so the element at index
                // k holds batting order k + 1.
                sortedOrder[i].battingOrder = autoCompositionOrder[i];
            }
            sortedOrder = sortedOrder.OrderBy(a => a.battingOrder).ToList();
            
            // itemの入れ替えが終わったlistを返す
            callback(sortedOrder);
            
            yield return false;
        }

        /// <summary>
        /// Puts characters in three tiers: first those whose GetSuccessDeckCard().cardGroup matches
        /// the recommendation (1 Flower, 2 Butterfly, 3 Wind, 4 Moon), then the rest whose element
        /// matches, then everyone else. Order inside each tier follows the input. For any other
        /// enum value, all three tiers stay empty and an empty list is returned.
        /// </summary>
        private List<Character> GetElementFilterCharacter(List<Character> charactersList, OrderRecommendEnum elementEnum)
        {
            // 並び順
            //1.対象属性のカードをセットしているキャラ
            //2.対象属性のキャラ
            //3.残り
            var filteredOrder = new List<Character>();
            var filterdList = new List<Character>();
            var attirbuteFilteredList = new List<Character>();
            var remainCharacters = new List<Character>();
            
            switch(elementEnum)
            {
                case OrderRecommendEnum.Flower:
                    filterdList = charactersList.Where(a => a.GetSuccessDeckCard().cardGroup == 1).ToList();
                    // Except removes the first tier before the element check, so no character
                    // lands in two tiers.
                    attirbuteFilteredList = charactersList.Except(filterdList).Where(a => a.CharacterMaster.Element == Minerel.Model.Enum.Element.Flower).ToList();
                    remainCharacters = charactersList.Except(filterdList).Except(attirbuteFilteredList).ToList();
                    break;
                case OrderRecommendEnum.Butterfly:
                    filterdList = charactersList.Where(a => a.GetSuccessDeckCard().cardGroup == 2).ToList();
                    attirbuteFilteredList = charactersList.Except(filterdList).Where(a => a.CharacterMaster.Element == Minerel.Model.Enum.Element.Butterfly).ToList();
                    remainCharacters = charactersList.Except(filterdList).Except(attirbuteFilteredList).ToList();
                    break;
                case OrderRecommendEnum.Wind:
                    filterdList = charactersList.Where(a => a.GetSuccessDeckCard().cardGroup == 3).ToList();
                    attirbuteFilteredList = charactersList.Except(filterdList).Where(a => a.CharacterMaster.Element == Minerel.Model.Enum.Element.Wind).ToList();
                    remainCharacters = charactersList.Except(filterdList).Except(attirbuteFilteredList).ToList();
                    break;
                case OrderRecommendEnum.Moon:
                    filterdList = charactersList.Where(a => a.GetSuccessDeckCard().cardGroup == 4).ToList();
                    attirbuteFilteredList = charactersList.Except(filterdList).Where(a => a.CharacterMaster.Element == Minerel.Model.Enum.Element.Moon).ToList();
                    remainCharacters = charactersList.Except(filterdList).Except(attirbuteFilteredList).ToList();
                    break;
            }
            filteredOrder.AddRange(filterdList);
            filteredOrder.AddRange(attirbuteFilteredList);
            filteredOrder.AddRange(remainCharacters);

            return filteredOrder;
        }
    }
}
