/*
 * Shows a skill entry with its description and the soul-stone costs of level 1 of its skill tree,
 * colored against the points the player owns.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Scene;
using Minerel.Manager;
using Minerel.Dialog;
using Minerel.Model.Master;
using Minerel.Model;
using Minerel.Network;

namespace Minerel.GUI
{
    public class SkillFloweringWorried : SkillFloweringItem
    {
        // Variates
        [SerializeField] private SoulStoneDisplayController soulStones;
        [SerializeField] private Text description;
        [SerializeField] private Button buttonExecute;
        public Button ButtonExecute { get { return buttonExecute; } }

        public override void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill, SkillPoints currentPoints)
        {
            base.SetSkill(skill, currentSkill, currentPoints);
            if (skill == null)
            {
                Debug.LogError("[SkillFloweringWorried] skill master is null");
                return;
            }

            description.text = skill.description;

            // マスターデータから現在の熟練度の必要魂数を取得する
            var preSkill = Master.Skill.Where(a => a.skillTreeId == skill.skillTreeId && a.level == 1).FirstOrDefault();
            // The required costs are shown and given as the first operand, and the owned points
            // are the second; lessThan false selects the greater-than rule. Requiring 3 with 5
            // owned shows yellow, while requiring 3 with 2 owned shows gray. With null owned
            // points every amount is gray.
            soulStones.SetPoints(new SkillPoints
            {
                small = preSkill.requireSmall,
                medium = preSkill.requireMedium,
                large = preSkill.requireLarge
            }, currentPoints, false);
        }
    }
}
