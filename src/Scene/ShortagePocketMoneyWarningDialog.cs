/*
 * Dialog that shows a required and a possessed money amount, with a button to the character sell
 * view and a close button. Show reads a ShortagePocketMoneyWarningData that the opener placed in
 * TempDataManager.DialogData.data and passes it to Set.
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
        public class ShortagePocketMoneyWarningDialog : DialogBase<ShortagePocketMoneyWarningDialog>
    {
        [SerializeField] private Text requiredMoneyText;
        [SerializeField] private Text possessionMoneyText;
        [SerializeField] private Button farewellButton;
        [SerializeField] private Button closeButton;
        private ShortagePocketMoneyWarningData Data {get; set;}

        public class ShortagePocketMoneyWarningData
        {
            /// <summary>
            /// Both amounts are ulong, so they can hold values beyond int range. Required goes
            /// through a localized format, while possession is printed as a plain number.
            /// </summary>
            public ulong required;

            public ulong possession;

        }

        void Start()
        {
            // キャラ売却画面へ遷移

            farewellButton.OnOneClick(() =>
            {
                // The scene change is requested first, and this dialog is closed after it.
                CharacterListScene.ChangeScene(CharacterListScene.ViewMode.Sell);
                Close();
            });

            // ダイアログを閉じる

            closeButton.OnOneClick(() =>
            {
                Close();
            });
        }

        public void Set(ShortagePocketMoneyWarningData data)
        {
            requiredMoneyText.text = Localize.I.Format("ExchangeItemShortageMoneyBody", data.required);

            possessionMoneyText.text = data.possession.ToString();

        }

        public override void Show()
        {
            // A null result from missing or other-typed data leaves the texts as they were. The
            // Debug.Log call runs before that check.
            Data = TempDataManager.DialogData.data as ShortagePocketMoneyWarningData;
            Debug.Log(Data);
            if (Data == null) return;

            Set(Data);
        }
    }
}
