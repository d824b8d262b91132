/*
 * Keeps a header bar in step with the loaded player's action points and school name, and opens the
 * action-recovery dialog from its button. Start sets up two per-frame polls that skip frames until
 * Player.User is loaded, map each frame to one value and pass it on only when it differs from the
 * last one. As a result, the gauge text, the bar and the school name are rewritten only on a
 * change. The button stores its dialog options in TempDataManager.DialogData before calling Open,
 * so they are in place when the dialog opens.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Minerel.Manager;
using Minerel.Scene.MainStory;
using Minerel.Model;
using Minerel.Tutorial;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class ActHeader : MonoBehaviour
    {
        [SerializeField] Text actGaugeText;
        [SerializeField] ActRecoverTimeText actRecoverTimeText;
        [SerializeField] PrefabPresenter actBar;
        [SerializeField] Button actRecoveryButton;
        [SerializeField] GameObject schoolNameObject;
        [SerializeField] Text schoolNameText;

        void Start()
        {
            // Cleared so nothing shows until the first polled value arrives.
            actGaugeText.text = string.Empty;
            this.UpdateAsObservable()
                .Where(_ => !Player.User.IsNull())
                .Select(_ => Player.User.Get.user.CurrentAct)
                .DistinctUntilChanged()
                .Subscribe(currentAct =>
                {
                    var maxAct = Player.User.Get.user.actMax;
                    actGaugeText.text = string.Format(NonMonoSingleton<Localize>.I.Get("ActFormat"), currentAct, maxAct);

                    if (actBar)
                    {
                        var bar = actBar.GetContent<ProgressBar2>();
                        if (bar)
                        {
                            // The float cast makes this a floating-point fraction. For example, 30
                            // of 50 action gives a level of 0.6.
                            bar.SetLevel((float)currentAct / maxAct);
                        }
                    }
                });

            // 行動力割合Barの隣のボタンにリスナー登録
            actRecoveryButton.OnOneClick(() =>
            {
                // Taps made before the player data loads do nothing.
                if (Player.User.IsNull()) { return; }

                MainStoryActRecoveryConfirmDialog.ActRecoveryOption option = new MainStoryActRecoveryConfirmDialog.ActRecoveryOption
                {
                    isShortageMode = false
                };
                
                TempDataManager.DialogData.data = option;
                MainStoryActRecoveryConfirmDialog.Open();
            });

            if (schoolNameText && schoolNameObject)
            {
                // Hidden until the poll below sees a finished tutorial and a non-empty school
                // name.
                schoolNameObject.SetActive(false);
                this.UpdateAsObservable()
                    .Where(_ => !Player.User.IsNull())
                    .Select(_ => Player.User.Get)
                    .DistinctUntilChanged()
                    .Subscribe(a =>
                    {
                        schoolNameObject.SetActive(TutorialData.GetTutorialFinished() && !string.IsNullOrEmpty(a.user.FullSchoolName));
                        schoolNameText.text = a.user.FullSchoolName;
                    });
            }
        }
    }
}
