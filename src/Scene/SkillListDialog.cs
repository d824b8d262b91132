/*
 * Lists skills in a dialog built from a hidden template row, with the title and empty-list text
 * chosen by the inborn flag. Show first removes the rows from any earlier call, then instantiates
 * one SkillListDialogListItem per skill under skillList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene
{
public class SkillListDialog : DialogBase<SkillListDialog, SkillListDialog.Argument>
{
    private const string InbornTitleKey = "SkillListDialogTitleInborn";
    private const string InbornEmptyDescriptionKey = "SkillListDialogEmptyDescriptionInborn";
    private const string AcquiredTitleKey = "SkillListDialogTitleAcquired";
    private const string AcquiredEmptyDescriptionKey = "SkillListDialogEmptyDescriptionAcquired";

    [SerializeField]
    private RectTransform skillList;
    [SerializeField]
    private GameObject listItemOrigin;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text emptyText;

    private void Awake()
    {
        // The template stays inactive in the list; Show activates each copy it makes.
        listItemOrigin.SetActive(false);

        closeButton.OnOneClick(() =>
        {
            Close();
        });
    }

    public override void Show(Argument arg)
    {
        Clear();
        if (arg == null)
        {
            // A null argument leaves an empty list and keeps the previous title and empty text.
            return;
        }

        foreach (var skill in arg.skills)
        {
            var instance = GameObjectUtil.InstantiateWith<SkillListDialogListItem>(listItemOrigin, skillList);
            instance.gameObject.SetActive(true);
            instance.Set(skill);
        }

        // 受注か天賦で文字列の出し分けをしている
        titleText.text = NonMonoSingleton<Localize>.I.Get(arg.inborn ? InbornTitleKey : AcquiredTitleKey);
        emptyText.text = NonMonoSingleton<Localize>.I.Get(arg.inborn ? InbornEmptyDescriptionKey : AcquiredEmptyDescriptionKey);
        emptyText.enabled = arg.skills.Count == 0;
    }

    private void Clear()
    {
        // Skip template, destroy others
        foreach (var child in skillList)
        {
            // Unity's Destroy is deferred to the end of the frame, so the old rows remain children
            // during this loop and for the rest of Show.
            var childGO = (child as Transform).gameObject;
            if (childGO != listItemOrigin)
            {
                MonoBehaviour.Destroy(childGO);
            }
        }
    }

    public class Argument
    {
        public List<Skill> skills;
        /// <summary>
        /// The dialog uses the inborn wording unless this is set to false.
        /// </summary>
        public bool inborn = true;
    }
}
}
