/*
 * Reports the state after an act recovery: the act gauge and label, plus one held amount, which is
 * either stamina drinks or stars. Show takes the drink count as its argument, reads the act and
 * star values from the loaded user model, and passes everything to Set, which chooses which amount
 * to display.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class ActRecoveryResultDialog : DialogBase<ActRecoveryResultDialog, int>
    {
        [SerializeField]
        private Text possessionAmountText;

        [SerializeField]
        private Text possessionTitle;

        [SerializeField]
        private ProgressBar actGauge;

        [SerializeField]
        private Text actText;

        [SerializeField]
        private Button closeButton;

        public class ActRecoveryResultData
        {
            public int currentAct;
            public int maxAct;
            public int possessionStars;
            public int possessionDrinks;
        }

        public ActRecoveryResultData Data { get; set; }

        private void Start()
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        public void Set(ActRecoveryResultData data)
        {
            Data = data;
            actGauge.SetMaxValue(data.maxAct);
            actGauge.SetCurrentValue(data.currentAct);
            actText.text = Localize.I.Format("ActFormat", data.currentAct, data.maxAct);
            // A negative drink count selects the star view, and the confirm dialog passes -1 when
            // stars were spent; zero or more shows drinks instead, even a count of zero.
            if (data.possessionDrinks >= 0)
            {
                possessionTitle.text = Localize.I.Get("HaveDrink");
                // Drinks are capped at 999, so 1000 shows as "999+"; stars are capped at 999999,
                // so 1000000 shows as "999999+".
                possessionAmountText.text = (data.possessionDrinks <= 999) ? data.possessionDrinks.ToString() : (999.ToString() + "+");
            }else
            {
                // The star branch ignores possessionDrinks entirely and shows the Star value read
                // when Show ran.
                possessionTitle.text = Localize.I.Get("HaveStar");
                possessionAmountText.text = (data.possessionStars <= 999999) ? data.possessionStars.ToString() : (999999.ToString() + "+");
            }
        }

        public override void Show(int staminaDrink)
        {
            var data = new ActRecoveryResultData
            {
                currentAct = Player.User.Get.user.CurrentAct,
                maxAct = Player.User.Get.user.actMax,
                possessionStars = Player.User.Get.user.Star,
                possessionDrinks = staminaDrink
            };
            Set(data);
        }
    }
}
