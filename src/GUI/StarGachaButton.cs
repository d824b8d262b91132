/*
 * Drives a star-priced draw button. It stores the gacha and variation it is given and switches
 * between a normal look and a purchased-star-only look. It writes the same price and label into
 * the text fields of both looks. Clicks go to the onClick callback of the enclosing GachaButton,
 * but only once SetGacha has stored both values. The label, the remaining-count display and the
 * enabled state follow the variation's draw limits: unlimited, daily-limited, or otherwise
 * limited.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;


namespace Minerel.GUI
{
    public class StarGachaButton : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] OmniButton omniButton;
        [SerializeField] Text buttonText;
        [SerializeField] Text amount;
        [SerializeField] GachaRemainNum remainNum;

        [SerializeField] Text purchaseOnlyButtonText;
        [SerializeField] Text purchaseOnlyAmount;

        [SerializeField] Text offAmount;
        [SerializeField] GameObject onAny;
        [SerializeField] GameObject onPurchaseOnly;

        Gacha gacha;
        GachaVariation gachaVariation;

        public void Awake()
        {
            // The parent is found once here and captured by the handler, which reads
            // parent.onClick at click time, so a callback assigned later is still used.
            GachaButton parent = GetComponentInParent<GachaButton>();
            button.OnOneClick(() =>
            {
                if (gacha != null && gachaVariation != null && parent.onClick != null)
                {
                    parent.onClick(gacha, gachaVariation);
                }
            });
        }

        public void SetGacha(Gacha gacha, GachaVariation gachaVariation)
        {
            this.gacha = gacha;
            this.gachaVariation = gachaVariation;

            onAny.SetActive(!gachaVariation.purchasedStarOnly);
            onPurchaseOnly.SetActive(gachaVariation.purchasedStarOnly);
            // Pointing targetGraphic at the visible look makes the Button's colour transitions act
            // on the object actually shown.
            if (gachaVariation.purchasedStarOnly)
            {
                button.targetGraphic = onPurchaseOnly.GetComponent<Graphic>();
            }
            else
            {
                button.targetGraphic = onAny.GetComponent<Graphic>();
            }

            SetAmountText(gachaVariation);
            SetButtonText(gachaVariation);
        }

        void SetAmountText(GachaVariation gachaVariation)
        {
            // The price is currentDiscount followed by the localized star unit. For example, 250
            // becomes "250" plus the unit, and purchased-star-only variations also get the
            // localized "PurchasedStar" label and a space in front.
            string starText = string.Format("{0}{1}", gachaVariation.currentDiscount, NonMonoSingleton<Localize>.I.Get("StarUnit"));
            if (gachaVariation.purchasedStarOnly)
            {
                SetAmountText(NonMonoSingleton<Localize>.I.Get("PurchasedStar") + " " + starText);
            }
            else
            {
                SetAmountText(starText);
            }
        }

        void SetAmountText(string text)
        {
            amount.text = text;
            purchaseOnlyAmount.text = text;

            // offAmount is optional; amount and purchaseOnlyAmount are written without a null
            // check.
            if (offAmount != null)
            {
                offAmount.text = text;
            }
        }

        void SetButtonText(GachaVariation gachaVariation)
        {
            // daily無制限
            if (gachaVariation.drawLimits == null)
            {
                // With no draw limits, the label shows only the pack count, the counter is hidden
                // and the OmniButton toggle is left as it was.
                SetButtonText(string.Format(NonMonoSingleton<Localize>.I.Get("GachaButtonFormat"), gachaVariation.packCount));
                remainNum.gameObject.SetActive(false);
            }
            // daily回数制限
            else if (gachaVariation.type == GachaVariation.GachaVariationType.Daily)
            {
                // Daily variations with limits put today's count inside the label instead of in
                // the separate counter.
                SetButtonText(string.Format(NonMonoSingleton<Localize>.I.Get("DailyGachaButtonFormat"), gachaVariation.drawLimits.today.ToString()));
                remainNum.gameObject.SetActive(false);
                omniButton.SwitchToggle(gachaVariation.IsAvailable);
            }
            // 回数制限
            else
            {
                SetButtonText(string.Format(NonMonoSingleton<Localize>.I.Get("GachaButtonFormat"), gachaVariation.packCount));
                remainNum.gameObject.SetActive(true);
                omniButton.SwitchToggle(gachaVariation.IsAvailable);
                // An unavailable variation shows 0 whatever drawLimits.today holds.
                remainNum.SetRemainNum(gachaVariation.IsAvailable ? gachaVariation.drawLimits.today : 0);
            }
        }

        void SetButtonText(string text)
        {
            buttonText.text = text;
            purchaseOnlyButtonText.text = text;
        }
    }
}
