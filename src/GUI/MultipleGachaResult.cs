/*
 * Rebuilds the result grid: it clears all nodes, then gives each character a fresh copy of the
 * cell prefab, added in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class MultipleGachaResult : MonoBehaviour
	{
        [SerializeField]
        private GridViewController gridViewController;
            
        [SerializeField]
        private GameObject gachaResultCharacterPrefab;
    
        public void SetCharacters(List<Model.Character> characters) {

            gridViewController.DeleteAllNode();
			foreach (var character in characters) {
				var item = Instantiate(gachaResultCharacterPrefab);
				// Activated so the copy shows even if the prefab template is saved inactive.
				item.SetActive(true);
				gridViewController.AddNode(item);

				item.GetComponent<GachaResultCharacterListItem>().SetCharacter(character);
			}

        }
	}
}
