/*
 * Builds the skill panel for one character. SetCharacter merges three sources into one SkillSet
 * per skill id: the character's non-inborn skills, the master list of skills that character can
 * learn, and the current story's point-exchange rows. RenewSkills then filters those sets by the
 * current tab, and ShowSkills fills the pooled list. Clicking a row marks it selected, shows its
 * description and exchange cost, and plays a sound. The skillSets dictionary is rebuilt on every
 * SetCharacter call, so switching tabs can re-render without reading master data again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Scene.SuccessSkillSelection;
using Minerel.Success.Data;

namespace Minerel.Scene.SuccessPreparation
{
    public class SkillCheckSkillList : MonoBehaviour
    {
        [SerializeField] private Minerel.Dialog.StoryInformation.TabMenu filterTab;
        [SerializeField] private SkillIndicatorList skillIndicator;
        [SerializeField] private ListItemPool skillList;
        [SerializeField] private Text descriptionText;
        [SerializeField] private Text nonSelectedText;
        [SerializeField] private ExchangeResourcePart requireResource;
        [SerializeField] private Button characterSkillInfoButton;

        [SerializeField] private string skillSelectSe;

        /// <summary>
        /// Non-inborn skills the current character already has; the same list is handed to the
        /// skill list dialog.
        /// </summary>
        private List<Skill> currentSkills;

        /// <summary>
        /// Keyed by skill id, so each skill gets one entry that gathers its learned, learnable and
        /// exchange data from the separate passes in SetCharacter.
        /// </summary>
        private Dictionary<int, SkillSet> skillSets = new Dictionary<int, SkillSet>();
        
        /// <summary>
        /// Starts at Learnable, the enum's zero value, which matches tab index 0.
        /// </summary>
        private FilterType currentFitler;

        public enum FilterType
        {
            Learnable = 0,
            All
        }

        #region Mono Behaviour

        private void Start()
        {
            // Tab index 0 maps to Learnable and 1 to All; any other index leaves the filter
            // unchanged.
            filterTab.OnSelectionChanged.AddListener(() =>
            {
                switch (filterTab.SelectedIndex)
                {
                    case 0:
                        ChangeFilter(FilterType.Learnable);
                        break;
                    case 1:
                        ChangeFilter(FilterType.All);
                        break;
                }
            });

            characterSkillInfoButton.OnOneClick(() =>
            {
                // Passes the same list the panel was built from, so the dialog lists only the
                // non-inborn skills.
                var argument = new SkillListDialog.Argument() { skills = currentSkills, inborn = false };
                SkillListDialog.Open(argument);
            });
        }

        #endregion
        
        #region Public Methods

        public void SetCharacter(Character character, int storyId)
        {
            // Clearing first keeps flags from a previously shown character out of this one.
            skillSets.Clear();
            
            currentSkills = character.Skills.Where(s => s.isInborn == false).ToList();
            skillIndicator.SetSkills(currentSkills.Select(s => s.SkillMaster).ToArray(), character.SkillSlots);

            foreach (var skill in currentSkills)
            {
                var skillSet = GetOrAddSkillSet(skill.skillId);
                skillSet.learned = true;
            }

            // Only sets with learnable true are ever displayed, so a learned skill absent from
            // this master list stays hidden under both filters.
            var learnableSkills = Minerel.Manager.Master.CharacterSkill.GetByCharacterId(character.characterId)
                .Where(cs => cs.isInborn == false);

            foreach (var learnableSkill in learnableSkills)
            {
                var skillSet = GetOrAddSkillSet(learnableSkill.skillId);
                skillSet.learnable = true;
            }

            {
                // Exchange rows create entries even for skills this character cannot learn; those
                // entries stay hidden because learnable remains false.
                var exchanges = Minerel.Manager.Master.SuccessPointExchange
                .Where(e => e.storyId == storyId);

                foreach (var exchange in exchanges)
                {
                    var skillSet = GetOrAddSkillSet(exchange.skillId);
                    skillSet.exchange = exchange;
                }
            }

            RenewSkills();
        }

        #endregion
        #region Private Methods

        private void ChangeFilter(FilterType filter)
        {
            // Re-rendering only on an actual change avoids resetting the selection and scroll
            // position when the same tab is picked again.
            if (currentFitler != filter)
            {
                currentFitler = filter;
                RenewSkills();
            }
        }

        private void RenewSkills()
        {
            switch (currentFitler)
            {
                case FilterType.Learnable:
                    // Learnable shows only skills that have an exchange row for the current story;
                    // All also includes learnable skills without one.
                    ShowSkills(skillSets.Values.Where(s => s.learnable && s.exchange != null));
                    break;
                case FilterType.All:
                    ShowSkills(skillSets.Values.Where(s => s.learnable));
                    break;
            }
        }

        private void ShowSkills(IEnumerable<SkillSet> skillSets)
        {
            skillList.Clear();

            // Each orderby clause starts a new stable sort, so the last clause is the primary key:
            // rarity descending, then learned before unlearned, then skill id ascending. For
            // example, a learned rarity-3 skill with id 20 and an unlearned rarity-3 skill with id
            // 5 are listed as 20 first, then 5.
            skillSets = (
                from s in skillSets
                orderby s.skill.id
                orderby s.learned ? 0 : 1
                orderby s.skill.rarity descending
                select s
            );

            foreach (var skillSet in skillSets)
            {
                var tmp = skillList.Add();
                var item = tmp.GetComponent<SkillTitleListItem>();

                // A pooled object without SkillTitleListItem ends the method here. Later skills
                // are then not added, and the selection, information and scroll reset below are
                // skipped.
                if (item == null)
                {
                    return;
                }

                item.SetSkill(skillSet.skill);
                item.SetLearned(skillSet.learned);

                // Each click handler keeps its own reference to the set for its row.
                var skillSet_ = skillSet;
                item.SetOnClick(() => 
                {
                    SetSelection(item); 
                    SetInformation(skillSet_);
                    AudioManager.I.PlaySe(skillSelectSe);
                });
            }

            // After a rebuild no row is selected, and the information area shows the placeholder
            // text.
            SetSelection(null);
            SetInformation(null);

            //始终上移到顶
            {
                var rect = skillList.GetComponent<ScrollRect>();
                // Only the vertical position changes; x is kept.
                rect.normalizedPosition = new Vector2(rect.normalizedPosition.x, 1.0f);
            }
        }

        private void SetSelection(SkillTitleListItem selectedItem)
        {
            // Every active row is deselected first, so passing null clears the selection entirely.
            foreach (var item in skillList.GetActiveObjects())
            {
                item.GetComponent<SkillTitleListItem>().SetSelected(false);
            }

            if (selectedItem != null)
            {
                selectedItem.SetSelected(true);
            }
        }

        private void SetInformation(SkillSet skillSet)
        {
            // If there is no set, or the master skill lookup for the set failed, the placeholder
            // is shown instead of a description.
            if (skillSet == null || skillSet.skill == null)
            {
                nonSelectedText.gameObject.SetActive(true);
                descriptionText.gameObject.SetActive(false);
                requireResource.SetEmpty();
            }
            else
            {
                nonSelectedText.gameObject.SetActive(false);
                descriptionText.gameObject.SetActive(true);
                descriptionText.text = skillSet.skill.description;
            }

            // The cost area is emptied whenever there is no exchange row, whether or not a
            // description was shown.
            if (skillSet == null || skillSet.exchange == null)
            {
                requireResource.SetEmpty();
            }
            else
            {
                // The exchange row's point costs and its bonds-evidence costs are each split into
                // power, speed and technique values.
                var resource = new ExchangeResource()
                {
                    cardScore = new SuccessCardGame.SuccessCardScore(
                            skillSet.exchange.requirePointPower,
                            skillSet.exchange.requirePointSpeed,
                            skillSet.exchange.requirePointTechnique
                        ),
                    bondsEvidence = new SuccessCardGame.SuccessBondsEvidence(
                            skillSet.exchange.requireBondsEvidencePower,
                            skillSet.exchange.requireBondsEvidenceSpeed,
                            skillSet.exchange.requireBondsEvidenceTechnique
                        )
                };
                requireResource.SetResource(resource);
            }
        }

        /// <summary>
        /// Returns the existing entry for the id, or creates one with its master skill looked up
        /// once. A new entry starts with both flags false and no exchange.
        /// </summary>
        private SkillSet GetOrAddSkillSet(int skillId)
        {
            SkillSet skillSet;

            if (skillSets.TryGetValue(skillId, out skillSet))
            {
               return skillSet;
            }
            else
            {
                skillSet = new SkillSet();
                skillSet.skill = Minerel.Manager.Master.Skill.Get(skillId);
                skillSets.Add(skillId, skillSet);
                
                return skillSet;
            }
        }
        #endregion
        #region Inner Classes

        private class SkillSet
        {
            public Minerel.Model.Master.Skill skill;
            public Minerel.Model.Master.SuccessPointExchange exchange;
            public bool learned;
            public bool learnable;
        }
        #endregion
    }
}
