/*
 * Checks whether the player has enough act for an action costing requireAct, shows the right
 * dialog when they don't, and returns true when the action must stop.
 */
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using static Minerel.Manager.Player;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Scene.MainStory;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class MatchNotEnoughAct : MonoBehaviour
    {
        #region STATIC PUBLIC METHODS

        public static bool NotEnoughAct(int requireAct)
        {
            var result = false;

            // If the act cap is below the cost, recovery cannot help, so only a notice is shown: a
            // cap of 50 with a cost of 60 shows the OK dialog.
            if (User.Get.user.actMax < requireAct)
            {
                DialogUtil.showOkDialog(
                    NonMonoSingleton<Localize>.I.Get("MatchNotEnoughActTitle"),
                    NonMonoSingleton<Localize>.I.Get("MatchNotEnoughActBody"));
                result = true;
            }
            else if (User.Get.user.CurrentAct < requireAct)
            {
                DialogBase<MainStoryActRecoveryConfirmDialog>.Open();
                result = true;
            }

            return result;
        }
        #endregion



    }
}
