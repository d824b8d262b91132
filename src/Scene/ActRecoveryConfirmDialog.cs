/*
 * Confirms spending stars to refill acts. Show makes sure the user model is loaded, fetching it
 * first if absent, before Set snapshots cost, act and star counts into Data and fills the view.
 * The confirm button runs Validate, which either routes to the cancelled or star-shortage dialog
 * or sends the recovery request. The request's outcome opens the result, cancelled or error
 * dialog, and this dialog closes once it has handed off. Data must be set by Show before confirm
 * is pressed, since Validate and the success handler both read it.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Network;
using UniRx;

namespace Minerel.Scene
{
    public class ActRecoveryConfirmDialog : DialogBase<ActRecoveryConfirmDialog>
    {
        [SerializeField]
        private Text requireStarText;

        [SerializeField]
        private Text possessionStarsText;

        [SerializeField]
        private ProgressBar actGauge;

        [SerializeField]
        private Text actText;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button confirmButton;

        /// <summary>
        /// A snapshot taken when Set runs; after the network call, Request compares it with the
        /// user model to tell whether the recovery took effect.
        /// </summary>
        public class ActRecoveryConfirmData
        {
            public int requiredStar;
            public int currentAct;
            public int maxAct;
            public int possessionStar;
        }

        public ActRecoveryConfirmData Data { get; set; }

        private void Start()
        {
            cancelButton.OnOneClick(() => {
                Close();
            });
            confirmButton.OnOneClick(() => {
                Validate();
            });
        }

        public void Set()
        {
            Data = new ActRecoveryConfirmData {
                requiredStar = SharedConstants.I.user.starForRecoverAct,
                currentAct = Player.User.Get.user.CurrentAct,
                maxAct = Player.User.Get.user.actMax,
                possessionStar = Player.User.Get.user.Star
            };

            requireStarText.text = Localize.I.Format("ActRecoveryConsumeStar", Data.requiredStar);
            actGauge.SetMaxValue(Data.maxAct);
            actGauge.SetCurrentValue(Data.currentAct);
            actText.text = Localize.I.Format("ActFormat", Data.currentAct, Data.maxAct);
            // The star count is capped for display: 1234567 shows as "999999+", while 999999 shows
            // unchanged.
            possessionStarsText.text = (Data.possessionStar <= 999999) ? Data.possessionStar.ToString() : (999999.ToString() + "+");
        }

        private void Validate()
        {
            // This check reads the live user model rather than Data, so acts refilled since Set
            // send the player to the cancelled dialog without spending stars.
            if (Player.User.Get.user.CurrentAct >= Player.User.Get.user.actMax)
            {
                ActRecoveryCancelledDialog.Open();
                Close();
            }
            else if (Data.possessionStar < Data.requiredStar)
            {
                // The shortage dialog reads its numbers from the shared TempDataManager slot, so
                // the slot is filled before Open.
                TempDataManager.DialogData.data = new ShortageStarWarningDialog.ShortageStarWarningData
                {
                    required = Data.requiredStar,
                    possession = Data.possessionStar,
                };
                ShortageStarWarningDialog.Open();
                Close();
            }
            else
            {
                Request();
            }
        }

        private void Request()
        {
            var task = new UserRecoveryActTask();
            task.Param.resourceType = UserRecoveryActTask.ResourceType.Star;
            var taskListInfo = new NetworkManager.TaskListInfo(task);
            taskListInfo.OnSuccess += () => {
                var user = Player.User.Get.user;
                // Success counts only if acts rose and stars fell against the snapshot. For
                // example, acts going from 2 to 10 while stars go from 50 to 40 opens the result
                // dialog, while an unchanged act count falls through to the cancelled dialog. The
                // -1 tells the result dialog to show stars rather than drinks.
                if (Data.currentAct < user.CurrentAct && Data.possessionStar > user.Star)
                {
                    ActRecoveryResultDialog.Open(-1);
                    Close();
                }else {
                    ActRecoveryCancelledDialog.Open();
                    Close();
                }
            };
            taskListInfo.OnError += (_) => {
                ActRecoveryErrorDialog.Open();
                Close();
            };
            NetworkManager.I.Connect(taskListInfo);
        }

        public override void Show()
        {
            // With no user loaded, Set runs only after a UserTask succeeds, so the view stays
            // unfilled until then.
            if (Player.User.IsNull())
            {
                var apiTask = new UserTask();
                var apiTaskInfo = new NetworkManager.TaskListInfo(apiTask);
                apiTaskInfo.OnSuccess += () => {
                    Set();
                };
                NetworkManager.I.Connect(apiTaskInfo);
            }
            else
            {
                Set();
            }
        }
    }
}
