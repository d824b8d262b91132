/*
 * Shows one match condition: it adds the condition's icon and turns on the matching text entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessMatchConditionDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _conditionTextList;

        [SerializeField]
        private GameObject _conditionIcon;

        public void SetCondition(int condition)
        {
            // Each call adds another icon instance under _conditionIcon.
            GameObjectUtil.Instantiate(CharacterImageExtension.GetConditionPrefab(condition), _conditionIcon.transform);
            if (condition > _conditionTextList.Length)
            {
                return;
            }
            // The condition value is 1-based: condition 2 activates entry 1. Values above the list
            // length show the icon only.
            _conditionTextList[condition - 1].SetActive(true);
        }

    }
}
