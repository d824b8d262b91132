/*
 * Builds a grid of skill slots: one title item per owned skill, then empty slots up to the
 * available count, then locked slots up to the maximum. A description button raises the optional
 * OnClickDescription.
 */
using System;
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Skill = Minerel.Model.Skill;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
    public class SkillsDetail : MonoBehaviour
    {
        public List<Skill> Skills;
        [SerializeField]
        private GameObject skillTitlePrefab;
        [SerializeField]
        private GameObject emptySkillPrefab;
        [SerializeField]
        private GameObject lockedSkillPrefab;
        [SerializeField]
        private Button descriptionButton;
        [SerializeField]
        private GridViewController gridView;

        public Action OnClickDescription;

        public Character Model { get; set; }

        private void Start()
        {
            descriptionButton.OnOneClick(() =>
            {
                // The handler is checked at click time, so it may be assigned after Start or left
                // null.
                if (OnClickDescription != null)
                {
                    OnClickDescription();
                }
            });
        }

        public void Set(List<Skill> skills, int availableSlots, int maxSlots)
        {
            Skills = skills;
            // Skills is assigned before this check, so a null list still replaces the stored one
            // but leaves the grid as it was.
            if (skills == null || gridView == null)
            {
                return;
            }

            // Existing nodes are cleared first so repeated calls rebuild the grid instead of
            // appending to it.
            gridView.DeleteAllNode();
            foreach (var skill in Skills)
            {
                var skillItem = GameObjectUtil.InstantiateWith<SkillTitleListItem>(skillTitlePrefab);
                if (skillItem == null) continue;
                skillItem.SetSkill(skill);
                gridView.AddNode(skillItem.gameObject);
            }

            // Example: 2 skills, 4 available and 6 max give 2 empty and 2 locked slots; the clamp
            // yields 0 when skills exceed the slots. A skill item skipped as null is not replaced
            // by an empty slot.
            var emptySkillCount = Mathf.Max(availableSlots - skills.Count, 0);
            var lockedSkillCount = Mathf.Max(maxSlots - availableSlots, 0);

            for (var i = 0; i < emptySkillCount; i++)
            {
                var emptySkillItem = emptySkillPrefab.Instantiate();
                gridView.AddNode(emptySkillItem);
            }

            for (var i = 0; i < lockedSkillCount; i++)
            {
                var lockedSkillItem = lockedSkillPrefab.Instantiate();
                gridView.AddNode(lockedSkillItem);
            }
        }
    }
}
