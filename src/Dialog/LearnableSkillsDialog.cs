/*
 * Lists the skills a character can learn (the non-inborn ones from master data), sorted by rarity
 * from highest down. When the viewer owns the character, it also marks the skills already learnt
 * and shows the learnt count against skill slots. Show rebuilds the list through CreateSkillIcons
 * each time. Clicking an entry goes to UpdateSelectedSkill, which highlights that entry and fills
 * in its description and the stories in which it can be learnt.
 */
using Minerel.Character;
using System.Linq;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using System;
using MinerelMasterData = Minerel.Model.Master;
using MasterManager = Minerel.Manager.Master;
using Model = Minerel.Model;
using System.Collections.Generic;

namespace Minerel.Dialog
{
    public class LearnableSkillsDialog : DialogBase<LearnableSkillsDialog, LearnableSkillsDialog.Argument>
    {
        [SerializeField]
        Text learntCount;
        [SerializeField]
        GameObject learntCountObject;
        [SerializeField]
        Text learnableCount;
        [SerializeField]
        Text skillDescription;
        [SerializeField]
        Text storyDescription;
        [SerializeField]
        GameObject storyOtherObject;
        [SerializeField]
        Button closeButton;
        [SerializeField]
        ScrollRect scrollRect;
        [SerializeField]
        GameObject skillTitlePrefab;

        /// <summary>
        /// Holds the list items built by the latest Show. UpdateSelectedSkill walks it to move the
        /// highlight.
        /// </summary>
        List<SkillTitleListItem> skillTitles = new List<SkillTitleListItem>();
        
        void Start()
        {
            closeButton.OnOneClick(() => Close());
        }

        void OnDestroy()
        {
            skillTitles.Clear();
        }
        

        public override void Show(LearnableSkillsDialog.Argument arg)
        {
            Model.Character character = arg.character;
            HashSet<int> learntSkillIds = null;

            learntCountObject.SetActive(arg.isOwnCharacter);

            // 所持者本人でなければ習得スキルを出さない
            if (arg.isOwnCharacter)
            {
                // Counts only the non-inborn skills the character holds. For example, 3 such
                // skills with 5 slots shows "3/5".
                learntSkillIds = new HashSet<int>(character.Skills.Where(s => !s.isInborn).Select(s => s.skillId));
                learntCount.text = string.Format("{0}/{1}", learntSkillIds.Count, character.SkillSlots);
            }

            // The query is lazy: master entries are filtered, looked up in the skill master
            // (missing skills dropped) and sorted only when CreateSkillIcons enumerates them.
            var learnableSkillIds =
                MasterManager.CharacterSkill.GetByCharacterId(character.characterId)
                    .Where(cs => !cs.isInborn)
                    .Select(cs => MasterManager.Skill.Get(cs.skillId))
                    .Where(s => s != null)
                    .OrderByDescending(s => s.rarity);

            CreateSkillIcons(learnableSkillIds, learntSkillIds);
            // Counts the items actually created, so skills whose prefab failed to instantiate are
            // not included.
            this.learnableCount.text = skillTitles.Count.ToString();

            skillDescription.text = "スキルを選ぶと説明が表示されます";
            storyDescription.text = "スキルを選ぶと習得可能なシンデレラストーリーが表示されます";
            storyOtherObject.SetActive(false);
        }

        private void CreateSkillIcons(IEnumerable<MinerelMasterData.Skill> skills, HashSet<int> learntSkillIds)
        {
            // 作ったスキルタイトル達を片付ける
            var skillTitlesCount = this.skillTitles.Count;
            for (var index = 0; index < skillTitlesCount; index++)
            {
                // Destroy here removes only the list item components. The loop over the content's
                // children below removes their GameObjects and anything else placed under the
                // content.
                Destroy(this.skillTitles[index]);
            }
            this.skillTitles.Clear();

            foreach (Transform t in this.scrollRect.content.transform)
            {
                Destroy(t.gameObject);
            }

            foreach (var skill in skills)
            {
                SkillTitleListItem skillTitle = GameObjectUtil.InstantiateWith<SkillTitleListItem>(skillTitlePrefab, this.scrollRect.content);
                if (skillTitle == null)
                {
                    continue;
                }
                skillTitle.SetSkill(skill, show: true);
                skillTitle.SetSelected(false);
                // learntSkillIds is null when viewing someone else's character, so no entry is
                // marked learnt then.
                skillTitle.SetLearned(learntSkillIds != null && learntSkillIds.Contains(skill.id));
                // skillTitle is declared inside the loop body, so each click handler captures its
                // own item.
                skillTitle.SetOnClick(() => this.UpdateSelectedSkill(skillTitle));
                skillTitles.Add(skillTitle);
            }
        }

        private void UpdateSelectedSkill(SkillTitleListItem selectedSkillTitle)
        {
            for (int index = 0, count = skillTitles.Count; index < count; index++)
            {
                skillTitles[index].SetSelected(skillTitles[index] == selectedSkillTitle);
            }

            skillDescription.text = selectedSkillTitle.Skill.description;

            // Collects the stories that offer this skill, leaving out the tutorial story, with the
            // highest story id first.
            MinerelMasterData.SuccessStory[] successStories = MasterManager.SuccessPointExchange.GetBySkillId(selectedSkillTitle.Skill.id)
                        .Distinct()
                        .Where(e => e.storyId != SharedConstants.I.success.tutorialStoryId) // チュートリアルは除外
                        .OrderByDescending(e => e.storyId)
                        .Select(e => MasterManager.SuccessStory.Get(e.storyId))
                        .ToArray();
            // At most two story titles are shown, one per line. storyOtherObject appears only when
            // more exist. For example, 3 stories show the first two titles plus the indicator.
            if (successStories.Length > 0)
            {
                string[] storyTitles = successStories
                    .Take(2)
                    .Select(s => s.title)
                    .ToArray();
                storyDescription.text = string.Join("\n", storyTitles);
            }
            else
            {
                storyDescription.text = "このスキルは今後のストーリー追加で習得可能になります";
            }
            storyOtherObject.SetActive(successStories.Length > 2);
        }

        /// <summary>
        /// isOwnCharacter decides whether the learnt count and the learnt marks are shown.
        /// </summary>
        public struct Argument
        {
            public Model.Character character;
            public bool isOwnCharacter;
        }
    }
}
