/*
 * Fills a character profile panel from the character's master data: alias, full name, voice actor
 * line and element sprite, plus a condition icon that is hidden in shop mode or when the master
 * reports a material character.
 */
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
    public class ProfileDetail : MonoBehaviour
    {
        [SerializeField]
        private Text knownName;
        [SerializeField]
        private Text charaName;
        [SerializeField]
        private Text charaVoice;
        [SerializeField]
        private Image element;
        [SerializeField]
        private GameObject conditionIconBase;

        public Character Model { get; set; }

        public void Set(Character charaModel, bool isShopCharacterMode = false)
        {
            Model = charaModel;
            var master = charaModel.CharacterMaster;
            var profile = master.GetCharacterProfile();

            knownName.text = master.asKnownAs;
            charaName.text = profile.FullName;
            // The voice label is the localized CharaVoice prefix followed directly by the actor
            // name, with no separator added here.
            charaVoice.text = Localize.I.Get("CharaVoice") + profile.cvActor;
            element.sprite = master.GetElementSprite();

            if (isShopCharacterMode || master.IsMaterial())
            {
                conditionIconBase.SetActive(false);
            }
            else
            {
                conditionIconBase.gameObject.SetActive(true);
                // The condition prefab is instantiated under the base only when the base has no
                // children, so repeated Set calls do not stack icons.
                if (conditionIconBase.transform.childCount == 0)
                {
                    charaModel.GetConditionPrefab().Instantiate(conditionIconBase.transform);
                }
            }

        }
    }
}
