/*
 * Lists team skills by id in a scroll view. Show instantiates one item prefab per id under the
 * scroll content and fills it from the TeamSkill master. The close button closes the dialog.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Manager;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.Dialog
{
	public class OrderTeamSkillListDialog : DialogBase<OrderTeamSkillListDialog, List<int>, bool>
	{
		[SerializeField]
		ScrollRect teamSkillScrollView = null;
		[SerializeField]
		GameObject teamSkillItemPref = null;
		[SerializeField]
		Button closeButton = null;

        public void Start()
        {
            closeButton.OnOneClick(Close);
        }

        public override void Show(List<int> teamSkillList)
        {
			foreach (int teamSkillId in teamSkillList)
			{
				var itemObj = GameObjectUtil.Instantiate (teamSkillItemPref, teamSkillScrollView.content.transform);
				// Depends on the order of the prefab's Text children: the first one found gets the
				// description and the second gets the title, so the prefab needs at least two.
				var texts = itemObj.GetComponentsInChildren<Text> ();
				var teamSkillMaster = Master.TeamSkill.Get(teamSkillId);
                texts[0].text = teamSkillMaster.description;
				texts [1].text = teamSkillMaster.title;
				itemObj.SetActive (true);
			}
		}
    }
}
