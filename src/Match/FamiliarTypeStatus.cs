/*
 * Each time this component is enabled, it zeroes its RectTransform's anchored 3D position, so it
 * snaps back onto its anchor wherever a layout or tween left it.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using Data = Minerel.Model;
using static Minerel.PersistentSingleton<Minerel.Manager.ResourceManager>;
using ResourceManager = Minerel.Manager.ResourceManager;
namespace Minerel.Match {
    public class FamiliarTypeStatus : MonoBehaviour {
        [SerializeField]
        private Image typeImg;
        public void SetStatus(Model.Character character) {
            
        }

        private void OnEnable()
        {
            transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
    }
}
