/*
 * Shows a skill level that has already been unlocked. Unlike the upgradable item it has no button,
 * and after the base setup it writes only the level number.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Minerel.Model.Master;
using Minerel.Model;

namespace Minerel.GUI
{
    public class SkillFloweringItemUpgraded : SkillFloweringItem
    {
        // Variates
        [SerializeField] private Text level;
        [SerializeField] private Text smallPoints;
        [FormerlySerializedAs("middlePoints")]
        [SerializeField] private Text mediumPoints;
        [SerializeField] private Text largePoints;

        public override void SetSkill(Model.Master.Skill skill, Model.Master.Skill currentSkill, SkillPoints currentPoints)
        {
            base.SetSkill(skill, currentSkill, currentPoints);
            // A null skill is logged and the level label keeps its previous text.
            if (skill == null)
            {
                Debug.LogError("[SkillFloweringItemUpgraded] skill master is null");
                return;
            }

            level.text = skill.level.ToString();
        }
    }
}
