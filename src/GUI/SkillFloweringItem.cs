/*
 * Base for the grid items of a skill tree. SetSkill only stores the item's skill, the currently
 * held skill and the given points for subclasses, and the panel assigns Character after calling
 * SetSkill.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using DG.Tweening;

namespace Minerel.GUI
{
    public class SkillFloweringItem : MonoBehaviour
    {

        public Character Character { get; set; }
        public const string AmountPrefix = "×";

        protected Model.Master.Skill skill;
        protected Model.Master.Skill currentSkill;
        protected SkillPoints points;

        public virtual void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill, SkillPoints currentPoints)
        {
            this.skill = skill;
            this.currentSkill = currentSkill;
            points = currentPoints;
        }
    }
}
