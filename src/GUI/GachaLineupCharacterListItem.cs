/*
 * Fills one lineup row for a single gacha character. It builds a temporary Character from the id
 * and checks that its master and profile data exist. It then sets the row's widgets: name, icon,
 * class name, best-position sprite, truncated probability and a background the caller can switch
 * off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;
using Minerel.GUI;

namespace Minerel.GUI
{
    public class GachaLineupCharacterListItem : MonoBehaviour {


        #region メンバ変数
        /// <summary>
        /// キャラアイコン
        /// </summary>
        [SerializeField] PrefabPresenter charaIcon;

        [SerializeField] Image positionImage;

        /// <summary>
        /// キャラ名
        /// </summary>
        [SerializeField] Text characterName;

        /// <summary>
        /// キャラクラス名
        /// </summary>
        [SerializeField] Text characterClassName;
        /// <summary>
        /// 確率
        /// </summary>
        [SerializeField] Text probability;

        [SerializeField] Image background;
        #endregion

        
        public void SetGachaCharacterProbability(GachaCharacterProbability gachaCharacter, bool showBackground)
        {
            // The Character is used only to reach master data and feed the icon. Its condition is
            // set to the initial value from the shared constants.
            var chara = new Character();
            chara.characterId = gachaCharacter.characterId;
            chara.condition = SharedConstants.I.condition.initial;
            // Missing master or profile data logs an error and returns early, leaving every widget
            // as it was.
            if (chara.CharacterMaster == null)
            {
                Debug.LogError("CharacterMaster is null. chracterId: " + gachaCharacter.characterId);
                return;
            }
            else if (chara.ProfileMaster == null)
            {
                Debug.LogError("ProfileMaster is null. chracterId: " + chara.CharacterMaster.characterProfileId);
                return;
            }

            // キャラ名
            this.characterName.text = chara.ProfileMaster.FullName;

            // キャラアイコン
            CharacterListItem item = this.charaIcon.GetContent<CharacterListItem>();
            item.SetCharacter(chara);
            item.SetConditionActive(false);
            item.SetPositionActive(false);

            // 確率
            string probability = gachaCharacter.probability.ToString("F4");
            // "F4" rounds to four decimals, then the last digit is cut off, leaving three. For
            // example, 12.34567 formats as "12.3457" and is shown as "12.345%".
            this.probability.text = probability.Remove(probability.Length - 1, 1) + "%";

            // クラス名
            characterClassName.text = chara.CharacterMaster.asKnownAs;

            //基本ポジション
            this.positionImage.sprite = Position.GetPositionSprite(chara.GetSuitablestPositionIndex());

            // 背景
            this.background.gameObject.SetActive(showBackground);
        }
        
    }
}
