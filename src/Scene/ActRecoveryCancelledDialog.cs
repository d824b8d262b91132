/*
 * Shows the player's current and maximum act as a gauge and a localized label after an act
 * recovery does not go through. Show reads both values from the loaded user model and hands them
 * to Set, which also keeps them in Data; the close button only dismisses the dialog.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class ActRecoveryCancelledDialog : DialogBase<ActRecoveryCancelledDialog>
    {
        [SerializeField]
        private ProgressBar actGauge;

        [SerializeField]
        private Text actText;

        [SerializeField]
        private Button closeButton;

        public class ActRecoveryCancelledData
        {
            public int currentAct;
            public int maxAct;
        }

        public ActRecoveryCancelledData Data { get; set; }

        private void Start()
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        /// <summary>
        /// Set can also be called directly with prepared values; for example, currentAct 3 and
        /// maxAct 10 fill the gauge to 3 of 10, and the "ActFormat" text is built from 3 and 10.
        /// </summary>
        public void Set(ActRecoveryCancelledData data)
        {
            Data = data;
            actGauge.SetMaxValue(data.maxAct);
            actGauge.SetCurrentValue(data.currentAct);
            actText.text = Localize.I.Format("ActFormat", data.currentAct, data.maxAct);
        }

        public override void Show()
        {
            Set(new ActRecoveryCancelledData {
                currentAct = Player.User.Get.user.CurrentAct,
                maxAct = Player.User.Get.user.actMax
            });
        }
    }
}
