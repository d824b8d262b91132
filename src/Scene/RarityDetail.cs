/*
 * Shows a character's rarity by activating one of several prepared objects, and toggles the
 * awakening image.
 */
using System.Collections.Generic;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
    public class RarityDetail : MonoBehaviour
    {
        [SerializeField]
        private Image awakening;

        [SerializeField]
        private List<GameObject> rarityObjectList;

        public Character Model { get; set; }

        public void Set(Character charaModel)
        {
            Model = charaModel;
            // Rarity cast to int indexes the list, so it needs one entry per rarity value; other
            // entries are not deactivated here.
            rarityObjectList[(int)Model.Rarity].SetActive(true);
            awakening.gameObject.SetActive(Model.IsAwaked());
        }
    }
}
