/*
 * Shows the player's free and purchased star counts and up to two draw buttons, one for a
 * single-draw and one for a multi-draw variation, each hidden if the gacha lacks it. Both buttons
 * pass clicks to the enclosing GachaListItem's handler, and a per-frame stream refreshes the star
 * texts when the user changes.
 */
using Minerel.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class LimitedGachaMenu : GachaMenuAbstract
    {
        [SerializeField]
        Text purchasedStarNum;
        [SerializeField]
        Text freeStarNum;
        [SerializeField]
        private GachaButton singleButton;
        [SerializeField]
        private GachaButton multipleButton;

        public override void SetGacha(Gacha gacha)
        {
            base.SetGacha(gacha);

            freeStarNum.text = GetFreeStarNumText(Minerel.Manager.Player.User.Get.user);
            purchasedStarNum.text = GetPurchasedStarNumText(Minerel.Manager.Player.User.Get.user);

            // Find returns null when no variation matches, so the button is hidden and its setup
            // skipped.
            var gachaButton = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Single);
            singleButton.gameObject.SetActive(gachaButton != null);
            if (gachaButton != null)
            {
                singleButton.SetGacha(gacha, gachaButton);
            }

            gachaButton = gacha.variations.Find(a => a.type == GachaVariation.GachaVariationType.Multiple);
            multipleButton.gameObject.SetActive(gachaButton != null);
            if (gachaButton != null)
            {
                multipleButton.SetGacha(gacha, gachaButton);
            }

            // A GachaListItem must exist on a parent; otherwise the assignments below throw.
            var listItem = GetComponentInParent<GachaListItem>();
            singleButton.onClick = listItem.onClickGachaButton;
            multipleButton.onClick = listItem.onClickGachaButton;

            // Frames where User is null are skipped, and texts update only when the user value
            // differs from the last one seen.
            this.UpdateAsObservable()
            .Where(_ => !Manager.Player.User.IsNull())
            .Select(_ => Manager.Player.User.Get.user)
            .DistinctUntilChanged()
            .Subscribe(_ =>
            {
                freeStarNum.text = GetFreeStarNumText(Minerel.Manager.Player.User.Get.user);
                purchasedStarNum.text = GetPurchasedStarNumText(Minerel.Manager.Player.User.Get.user);
            });
        }
    }
}
