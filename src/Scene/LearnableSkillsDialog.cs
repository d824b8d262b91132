/*
 * Lists the skills a character can learn, shows the learned count against the slot count, and lets
 * the player tap an entry to read its description. Show fills in the counts and builds one grid
 * item per learnable skill. Each item's click goes through OnSelectedSkill, which highlights the
 * matching item and shows its text. When the argument comes from pickup, the learned count reads
 * zero and no item is marked learned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class LearnableSkillsDialog : DialogBase<LearnableSkillsDialog, LearnableSkillsDialog.Argument, bool>
    {
        /// <summary>
        /// Kept from Show because IsLearned and CreateSkillIcons read the character and pickup flag
        /// later.
        /// </summary>
        private Argument argument;

        [SerializeField]
        private Text skillCount;

        [SerializeField]
        private Text learnableCount;

        [SerializeField]
        private Text description;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GridViewController gridView;

        [SerializeField]
        private GameObject skillTitlePrefab;

        private List<GameObject> skillIcons = new List<GameObject>();

        void Start()
        {

            this.closeButton.OnOneClick(() =>
            {
                Close(true);
            });

        }

        public override void Show(Argument arg)
        {
            argument = arg;
            var cinderellaSkills = argument.character.Skills;
            // Only non-inborn skills count toward the learned total.
            var learnedSkillCount = cinderellaSkills.Count(a => !a.isInborn);
            var skillSlotCount = GetSkillSlotCount(argument.character.Rarity);

            if (arg.isMoveFromPickup)
            {
                learnedSkillCount = 0;
            }
            // For example, 2 learned skills with 4 slots displays "2/4".
            skillCount.text = string.Format("{0}/{1}", learnedSkillCount, skillSlotCount);
            description.text = "スキル未習得です。デレストでスキルを習得させましょう。";

            // Learnable skills are the character's non-inborn CharacterSkill entries mapped to
            // their Skill master records. Both the count text and the grid come from this list.
            var characterSkills = Manager.Master.CharacterSkill.GetByCharacterId(argument.character.characterId)
                .Where(a => !a.isInborn)
                .Select(a => Manager.Master.Skill.Get(a.skillId))
                .ToList();

            learnableCount.text = characterSkills.Count.ToString();
            CreateSkillIcons(characterSkills);
        }

        public override void OnBackEvent()
        {
            Close(true);
        }

        void CreateSkillIcons(List<Minerel.Model.Master.Skill> skillMasters)
        {
            gridView.DeleteAllNode();
            skillIcons.Clear();

            var cinderellaSkills = argument.character.Skills.Where(a => !a.isInborn).ToList();

            foreach (var skill in skillMasters)
            {
                // An item that fails to instantiate is skipped, so the grid can hold fewer entries
                // than the count text shows.
                var item = GameObjectUtil.InstantiateWith<SkillTitleListItem>(skillTitlePrefab, null);
                if (item == null)
                {
                    continue;
                }

                item.SetSkill(skill);
                item.SetOnClick(() =>
                {
                    PersistentSingleton<AudioManager>.I.PlaySe("se_006");
                    OnSelectedSkill(item.Skill);
                });
                item.SetSelected(false);
                item.SetMaxLevelIcon(false);
                // Every item starts unselected with no max-level icon; only the learned mark
                // differs.
                item.SetLearned(IsLearned(cinderellaSkills, skill));
                skillIcons.Add(item.gameObject);
                gridView.AddNode(item.gameObject);
            }
        }

        void DestroySkillIcons()
        {
            foreach (var icon in skillIcons)
            {
                UnityEngine.Object.Destroy(icon);
            }

            skillIcons.Clear();
        }

        /// <summary>
        /// A null selection is ignored, leaving the current highlight and description.
        /// </summary>
        public void OnSelectedSkill(Minerel.Model.Master.Skill selectedSkill)
        {
            if (selectedSkill == null)
            {
                return;
            }

            UpdateSelectedSkill(selectedSkill);
        }

        private void UpdateSelectedSkill(Minerel.Model.Master.Skill selectedSkill)
        {
            foreach (var icon in skillIcons)
            {
                var item = icon.GetComponent<SkillTitleListItem>();
                if (item == null || item.Skill == null)
                {
                    item.SetSelected(false);
                    continue;
                }

                // Matching is by id rather than by reference, so exactly the items with the
                // selected skill's id are highlighted and the rest are cleared.
                item.SetSelected(item.Skill.id == selectedSkill.id);
            }

            description.text = selectedSkill.description;
        }

        private bool IsLearned(List<Model.Skill> cinderellaSkills, Minerel.Model.Master.Skill skill)
        {
            if (argument.isMoveFromPickup)
            {
                return false;
            }

            // An item counts as learned when its master skill id is among the character's
            // non-inborn skills.
            var learned = cinderellaSkills.Select(a => a.SkillMaster.id).ToList();
            return learned.Contains(skill.id);
        }

        private static int GetSkillSlotCount(RarityEnum rarity)
        {
            // Each rarity step adds one slot: with a base of 2, N gets 2, R 3, SR 4 and SSR 5. Any
            // other rarity falls back to the base.
            var baseSlotCount = SharedConstants.I.character.skillSlotBase;
            switch (rarity)
            {
                case RarityEnum.N:
                    return baseSlotCount;
                case RarityEnum.R:
                    return baseSlotCount + 1;
                case RarityEnum.SR:
                    return baseSlotCount + 2;
                case RarityEnum.SSR:
                    return baseSlotCount + 3;
                default:
                    return baseSlotCount;
            }
        }


        public class Argument
        {
            public Minerel.Model.Character character;
            /// <summary>
            /// When true, the learned count is forced to 0 and every learned mark is turned off.
            /// </summary>
            public bool isMoveFromPickup;
        }

    }
}
