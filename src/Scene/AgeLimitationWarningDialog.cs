/*
 * Dialog that shows the player's registered birth year and month, this month's billed amount, and
 * the localized monthly spending limits for the first two age brackets from shared constants. Show
 * reads the birthday and the user's monthly billing into an AgeLimitationWarningData and hands it
 * to Set, which formats the texts. Start wires the close button and fills the two limit labels.
 */
using UnityEngine;
using Minerel.Tutorial;
using Minerel.Manager;
using Minerel.Scene;
using Minerel.Network;
using Minerel.GUI;
using UnityEngine.UI;
using UniRx;



namespace Minerel.Scene {
public class AgeLimitationWarningDialog : DialogBase<AgeLimitationWarningDialog>
    {
        [SerializeField] private Text registeredBitrhdayText;
        [SerializeField] private Text paidAmountText;
        [SerializeField] private Text underFifteenText;
        [SerializeField] private Text underTwentyText;
        [SerializeField] private Button closeButton;

        public class AgeLimitationWarningData {
            public int year{get; set;}
            public int month{ get; set;}
            public int paidAmount{get; set;}
        }

        void Start() 
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });

            // Entries 0 and 1 of agePricePairs are read directly, so the list needs at least two
            // entries.
            underFifteenText.text = Localize.I.Format("ShopAgeLimitPaidPerMonth", SharedConstants.I.iapRails.agePricePairs[0].limitPrice);
            underTwentyText.text = Localize.I.Format("ShopAgeLimitPaidPerMonth", SharedConstants.I.iapRails.agePricePairs[1].limitPrice);
            
        }

        public void Set(AgeLimitationWarningData data)
        {
            // A zero in either year or month selects the unregistered-birthday text instead of a
            // formatted date.
            if(data.year == 0 || data.month == 0)
            {
                registeredBitrhdayText.text = Localize.I.Get("BirthdayUnregistered");
            }
            else
            {
                registeredBitrhdayText.text = Localize.I.Format("ShopAgeLimitBirthday", data.year, data.month);
            }
            paidAmountText.text = Localize.I.Format("ShopAgeLimitPaidAmount", data.paidAmount);
        }

        public override void Show()
        {
            // Year and month are copied from the returned date into the data object before Set
            // formats them.
            var birthday = BirthdayManager.GetBirthdayDateTime();
            var tempData = new AgeLimitationWarningData();
            tempData.year = birthday.Year;
            tempData.month = birthday.Month;
            tempData.paidAmount = Player.User.Get.user.monthlyBilling;

            Set(tempData);
        }

    }
}
