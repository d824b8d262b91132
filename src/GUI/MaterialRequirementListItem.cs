/*
 * Shows one awakening material requirement as an item icon with an owned/needed label, coloured
 * green when enough is owned and red otherwise, plus a lack marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Model;
using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.GUI
{
    public class MaterialRequirementListItem : MonoBehaviour
    {
        private const int haveingMaterialMax = 999;
        [SerializeField]
        private PrefabPresenter itemIcon;
        [SerializeField]
        private Text numText;
        [SerializeField]
        private GameObject lackImage;

        public void TextActive(bool active)
        {
            this.numText.gameObject.SetActive(active);
        }

        public void SetMaterialRequirement(AwakeningMaterialRequirement material, int num) 
        {
            this.itemIcon.gameObject.SetActive(false);
            TextActive(false);

            // A null material leaves the slot blank, with icon and text hidden.
            if (material == null)
            {
                return;
            }
            TextActive(true);
            
            ItemAwakeningMaterial iam = Manager.Master.ItemAwakeningMaterial.Get(material.awakeningMaterialId);

            this.itemIcon.gameObject.SetActive(true);
            var item = this.itemIcon.GetContent<ItemThumbnail>();
            item.SetItem(iam);
            
            string need = material.amount.ToString();
            bool isEnough = material.amount <= num;
            lackImage.SetActive(!isEnough);
            TextSetting.FontColor color = isEnough ? TextSetting.FontColor.Green : TextSetting.FontColor.Red;
            var colorCode = CommonUtil.ConvertToColorCode(TextSetting.I.GetFontColorSetting(color).color);
            // Only the displayed count is capped; the colour test uses the real num. For amount 5,
            // num 1200 gives green "999+/5", and num 3 gives red "3/5" with the lack image shown.
            var haveNum = (num <= haveingMaterialMax) ? num.ToString() : haveingMaterialMax.ToString() + "+";
            
            this.numText.text = $"<color={colorCode}>{ haveNum }</color>/{need}";
        }
    }
}
