/*
 * Fills one skill list row: the title part through the prefab's SkillTitleListItem, and the
 * description from the skill's master data.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;

namespace Minerel.Scene
{
public class SkillListDialogListItem : MonoBehaviour
{
    [SerializeField]
    private PrefabPresenter skillTitlePresenter;
    [SerializeField]
    private Text description;

    public void Set(Skill skill)
    {
        var titleController = skillTitlePresenter.Content.GetComponent<SkillTitleListItem>();
        // Without that component the row keeps its previous description.
        if (titleController == null)
        {
            // not coming
            return;
        }
        titleController.SetSkill(skill);

        description.text = skill.SkillMaster.description;
    }
}
}
