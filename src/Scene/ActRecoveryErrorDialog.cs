/*
 * Shows the player's current and maximum act as a gauge and a localized label when an act recovery
 * request fails. Show reads both values from the loaded user model and passes them through Set,
 * which also keeps them in Data; the close button only dismisses the dialog.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class ActRecoveryErrorDialog : DialogBase<ActRecoveryErrorDialog>
    {
        [SerializeField]
        private ProgressBar actGauge;

        [SerializeField]
        private Text actText;

        [SerializeField]
        private Button closeButton;

        public class ActRecoveryErrorData
        {
            public int currentAct;
            public int maxAct;
        }

        public ActRecoveryErrorData Data { get; set; }

        // Use this for initialization
        private void Start()
        {
            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        /// <summary>
        /// Set can be called directly with prepared values; for example, currentAct 4 and maxAct 10
        /// fill the gauge to 4 of 10.
        /// </summary>
        public void Set(ActRecoveryErrorData data)
        {
            Data = data;
            actGauge.SetMaxValue(data.maxAct);
            actGauge.SetCurrentValue(data.currentAct);
            actText.text = Localize.I.Format("ActFormat", data.currentAct, data.maxAct);
        }
        public override void Show()
        {
            Set(new ActRecoveryErrorData
            {
                currentAct = Player.User.Get.user.CurrentAct,
                maxAct = Player.User.Get.user.actMax
            });
        }

    }
}
