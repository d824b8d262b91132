/*
 * Fills one row of the skill selection confirmation for a character: order number, thumbnail,
 * names, the skills in each slot after the change, and the skills that will be dropped. The row
 * hides itself when nothing changes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Skill = Minerel.Model.Master.Skill;
using Character = Minerel.Model.Character;

namespace Minerel.Dialog.SkillSelectionConfirm
{
public class SkillLearnerPreviewPart : MonoBehaviour
{
    [SerializeField]
    private Text orderText;
    [SerializeField]
    private PrefabPresenter thumbnailPresenter;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text subnameText;
    [SerializeField]
    private SkillSelectionPreviewPart exchangedSkills;
    [SerializeField]
    private SkillSelectionPreviewPart forgottenSkills;

    public void SetLearner(int order, Character character, Skill[] selectedSkills)
    {
        orderText.text = order.ToString();

        var characterItem = thumbnailPresenter.GetContent<CharacterListItem>();
        if (characterItem != null)
        {
            characterItem.SetCharacter(character);
        }

        nameText.text = character.ProfileMaster.FullName;
        subnameText.text = character.CharacterMaster.asKnownAs;

        // Only non-inborn skills take part in the exchange. Each owned entry is looked up in the
        // master table so it can be compared with selectedSkills.
        var beforeSkills =
            character.Skills
                .Where(s => !s.isInborn)
                .Select(s => Master.Skill.Get(s.skillId))
                .ToArray()
            ;

        // There is one entry per slot, and slots past the selection are null. A skill is new when
        // the character did not own it before. With 3 slots, selection [A, C] and owned [A, B],
        // the slots are A, C (new) and empty, and B is forgotten.
        var exchangeViewModel =
            Enumerable
                .Range(0, character.SkillSlots)
                .Select(i => (i >= selectedSkills.Length) ? null : selectedSkills[i])
                .Select(s => new SkillSelectionPreviewSkillItem.SkillSet
                {
                    skill = s,
                    isNew = ((s != null) && !beforeSkills.Contains(s))
                })
                .ToArray()
            ;
        exchangedSkills.SetSkills(exchangeViewModel, character.SkillSlots);

        var forgetViewModel =
            beforeSkills
                .Where(s => !selectedSkills.Contains(s))
                .Select(s => new SkillSelectionPreviewSkillItem.SkillSet { skill = s })
                .ToArray()
            ;
        forgottenSkills.SetSkills(forgetViewModel, forgetViewModel.Length);

        // This also counts as a change when the number of skills differs, even if no selected
        // skill is new.
        var hasChanged = (selectedSkills.Length != beforeSkills.Length)
            || exchangeViewModel.Any(s => s.isNew);
        gameObject.SetActive(hasChanged);
    }
}
}
