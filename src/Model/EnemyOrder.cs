/*
 * Models an opponent's lineup as the server sends it and estimates its team strength.
 * EnemyCharacter keeps raw position and pitcher-turn numbers, exposes them as enums, and builds a
 * master-data Character for evaluation. CalculateTeamGradePoint evaluates each filled slot, halves
 * bench members, sums the values and divides them by ten. As a side effect it stores the status,
 * inborn-skill and skill breakdown in the three evaluate-value properties.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Match;
using UnityEngine;

namespace Minerel.Model
{
    /// <summary>
    /// 対戦相手の選手. TeamCharacter と同じ並びに、相手のキャラクターを作る値を持つ.
    /// </summary>
    public class EnemyCharacter
    {
        public ulong id { get; set; }
        public int battingOrder { get; set; }
        public int position { get; set; }
        public int pitcherTurn { get; set; }
        public int characterId { get; set; }
        public int level { get; set; }
        public int condition { get; set; }
        public int awakedCount { get; set; }

        /// <summary>
        /// The raw ints are cast directly to the enums.
        /// </summary>
        public Position.Index Position { get { return (Position.Index)position; } }
        public Position.PitcherTurn PitcherTurn { get { return (Position.PitcherTurn)pitcherTurn; } }

        public bool IsBenchMember { get { return this.Position == Minerel.Model.Position.Index.Bench; } }

        /// <summary>
        /// マスターから相手のキャラクターを作る. プレイヤーの所持キャラクターではない.
        /// </summary>
        public Character GetCharacter()
        {
            // The level is raised to at least 1 before the character is created.
            var character = Minerel.Manager.Master.Character.CreateCharacterByCharacterId(this.characterId, Mathf.Max(this.level, 1));
            character.id = this.id;
            // A condition of 0 or less keeps the condition the created character already has.
            if (this.condition > 0) character.condition = this.condition;
            character.awakedCount = this.awakedCount;
            return character;
        }
    }

    /// <summary>
    /// 対戦相手のオーダー. teamGradeScore はサーバーの値で、内訳はこちらで見積もる.
    /// </summary>
    public class EnemyOrder
    {
        public List<EnemyCharacter> characters { get; set; }
        public ulong captainId { get; set; }
        public int teamGradeScore { get; set; }

        public MatchCommon.MatchType MatchType { get; set; }

        public int StatusEvaluateValue { get; private set; }
        public int InbornSkillEvaluateValue { get; private set; }
        public int SkillEvaluateValue { get; private set; }

        public EnemyOrder()
        {
            characters = new List<EnemyCharacter>();
        }

        public EnemyCharacter GetCaptain()
        {
            // ID 0 never matches, so a captainId of 0 yields a new empty EnemyCharacter rather
            // than null.
            var captain = characters.FirstOrDefault(a => a.id != 0 && a.id == captainId);
            if (captain != null) return captain;
            return new EnemyCharacter();
        }

        /// <summary>
        /// 自チームの格付けと同じ計算で内訳を求め、総戦力を返す. teamGradeScore は書き換えない.
        /// </summary>
        public int CalculateTeamGradePoint()
        {
            int totalStatusValue = 0;
            int statusEvaluateValue = 0;
            int inbornSkillEvaluateValue = 0;
            int skillEvaluateValue = 0;

            foreach (var a in characters)
            {
                // 空は計算しない
                if (a.id == 0) continue;

                int status;
                int inbornSkill;
                int skill;
                var positionIndex = a.Position;
                // Pitcher-turn flags are tested as bits in the order Starter, Relief, Stopper, so
                // a member with several flags is evaluated as the first one found; Relief uses
                // Receiver and Stopper uses Closer.
                if ((a.PitcherTurn & Minerel.Model.Position.PitcherTurn.Starter) > 0)
                {
                    positionIndex = Minerel.Model.Position.Index.Starting;
                }
                else if ((a.PitcherTurn & Minerel.Model.Position.PitcherTurn.Relief) > 0)
                {
                    positionIndex = Minerel.Model.Position.Index.Receiver;
                }
                else if ((a.PitcherTurn & Minerel.Model.Position.PitcherTurn.Stopper) > 0)
                {
                    positionIndex = Minerel.Model.Position.Index.Closer;
                }
                // Any pitcherTurn above 0 is passed as the pitcher flag, and the Balance
                // recommendation is used for every member.
                int total = a.GetCharacter().GetTotalEvaluateValueWithOut(out status, out inbornSkill, out skill, a.pitcherTurn > 0, positionIndex, OrderRecommendEnum.Balance);

                // ベンチは半分
                if (a.IsBenchMember)
                {
                    // Halving rounds up, so 7 becomes 4.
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
            // Each sum is divided by ten and rounded up on its own, so the rounded parts need not
            // add up to the rounded total.
            totalStatusValue = Mathf.CeilToInt(totalStatusValue / 10f);
            StatusEvaluateValue = Mathf.CeilToInt(statusEvaluateValue / 10f);
            InbornSkillEvaluateValue = Mathf.CeilToInt(inbornSkillEvaluateValue / 10f);
            SkillEvaluateValue = Mathf.CeilToInt(skillEvaluateValue / 10f);

            // 端数を総戦力から差し引き、内訳の合計に合わせる
            var remaining = totalStatusValue - (StatusEvaluateValue + InbornSkillEvaluateValue + SkillEvaluateValue);
            // Subtracting the difference makes the result equal the sum of the three parts.
            // Example: sums of 105, 41, 32 and 31 give 11, 5, 4 and 4; remaining is -2, so 13 is
            // returned.
            return totalStatusValue - remaining;
        }
    }
}
