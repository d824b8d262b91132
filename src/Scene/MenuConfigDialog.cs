/*
 * Provides the in-game settings dialog for SE, BGM and voice volume, message speed and push
 * notifications. Awake first seeds every control from SettingManager. It then registers listeners
 * that write each change straight back, so changes reach SettingManager as they are made rather
 * than on close. Message speed is one of three fixed float values shown as mutually exclusive
 * icons. Push notification is an on/off pair of icons.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Scene
{
    /// <summary>
    /// ゲーム内設定ダイアログ;
    /// </summary>
    public class MenuConfigDialog : DialogBase<MenuConfigDialog>
    {
        /// <summary>
        /// SEのスライダー;
        /// </summary>
		[SerializeField]
		Slider SeSlider;

        /// <summary>
        /// BGMのスライダー;
        /// </summary>
		[SerializeField]
		Slider BgmSlider;

        /// <summary>
        /// VOICEのスライダー;
        /// </summary>
		[SerializeField]
		Slider VoiceSlider;

        /// <summary>
        /// 遅い;
        /// </summary>
        [SerializeField]
        Button messageSlowButton;

        /// <summary>
        /// 遅いボタンのアイコン;
        /// </summary>
        [SerializeField]
        GameObject messageSlowButtonIcon;

        /// <summary>
        /// 普通;
        /// </summary>
        [SerializeField]
        Button messageNormalButton;

        /// <summary>
        /// 普通ボタンのアイコン;
        /// </summary>
        [SerializeField]
        GameObject messageNormalButtonIcon;

        /// <summary>
        /// 早い;
        /// </summary>
        [SerializeField]
        Button messageFastButton;

        /// <summary>
        /// 早いボタンのアイコン;
        /// </summary>
        [SerializeField]
        GameObject messageFastButtonIcon;

        /// <summary>
        /// オン;
        /// </summary>
        [SerializeField]
        Button pushNotificationOnButton;

        /// <summary>
        /// プッシュ通知オンボタンアイコン;
        /// </summary>
        [SerializeField]
        GameObject pushNotificationOnButtonIcon;

        /// <summary>
        /// オフ;
        /// </summary>
        [SerializeField]
        Button pushNotificationOffButton;

        /// <summary>
        /// プッシュ通知オフボタンアイコン;
        /// </summary>
        [SerializeField]
        GameObject pushNotificationOffButtonIcon;

        /// <summary>
        /// 閉じる;
        /// </summary>
        [SerializeField]
        Button closeButton;

        /// <summary>
        /// 初期化;
        /// </summary>
        void Awake()
        {
            // 保存データより値をスライダーに代入;
            SeSlider.value = SettingManager.SeValue;
            BgmSlider.value = SettingManager.BgmValue;
            VoiceSlider.value = SettingManager.VoiceValue;
            // All three speed icons start hidden, and at most one is turned back on below.
            messageSlowButtonIcon.SetActive(false);
            messageNormalButtonIcon.SetActive(false);
            messageFastButtonIcon.SetActive(false);
            // Uses exact float comparison against the same literals the buttons store: 0.3, 0.02
            // and 0.001. A stored speed equal to none of them leaves every icon off.
            if(SettingManager.MessageSpeedValue == 0.3f)
            {
                messageSlowButtonIcon.SetActive(true);
            }
            else if (SettingManager.MessageSpeedValue == 0.02f)
            {
                messageNormalButtonIcon.SetActive(true);
            }
            else if (SettingManager.MessageSpeedValue == 0.001f)
            {
                messageFastButtonIcon.SetActive(true);
            }
            // The two push icons are always set opposite to each other.
            if (SettingManager.PushNotificationOn)
            {
                pushNotificationOnButtonIcon.SetActive(true);
                pushNotificationOffButtonIcon.SetActive(false);
            }
            else
            {
                pushNotificationOnButtonIcon.SetActive(false);
                pushNotificationOffButtonIcon.SetActive(true);
            }

            // スライダーのイベント登録;
            SeSlider.onValueChanged.AddListener((x) =>
            {
                // The listeners are registered after the initial values are assigned, so seeding
                // the sliders does not write back to SettingManager. After that, every value
                // change, including each step of a drag, is stored.
                SettingManager.SeValue = x;
            });

            BgmSlider.onValueChanged.AddListener((x) =>
            {
                SettingManager.BgmValue = x;
            });

            VoiceSlider.onValueChanged.AddListener((x) =>
            {
                SettingManager.VoiceValue = x;
            });

            closeButton.OnOneClick(() =>
            {
                // Each change has already been passed to SettingManager by the listeners, so
                // closing needs no further step.
                Close();
            });

            messageSlowButton.OnOneClick(() =>
            {
                // Each speed button lights its own icon and clears the other two, keeping exactly
                // one lit, then stores its speed. The 0.3 here matches the first branch of the
                // seeding check.
                messageSlowButtonIcon.SetActive(true);
                messageNormalButtonIcon.SetActive(false);
                messageFastButtonIcon.SetActive(false);
                SettingManager.MessageSpeedValue = 0.3f;
            });

            messageNormalButton.OnOneClick(() =>
            {
                messageSlowButtonIcon.SetActive(false);
                messageNormalButtonIcon.SetActive(true);
                messageFastButtonIcon.SetActive(false);
                SettingManager.MessageSpeedValue = 0.02f;
            });

            messageFastButton.OnOneClick(() =>
            {
                messageSlowButtonIcon.SetActive(false);
                messageNormalButtonIcon.SetActive(false);
                messageFastButtonIcon.SetActive(true);
                // This is the smallest of the three values and matches the third branch of the
                // seeding check.
                SettingManager.MessageSpeedValue = 0.001f;
            });

            pushNotificationOnButton.OnOneClick(() =>
            {
                // The icons are updated before the setting is written, in the same pattern as the
                // seeding branch for true.
                pushNotificationOnButtonIcon.SetActive(true);
                pushNotificationOffButtonIcon.SetActive(false);

                SettingManager.PushNotificationOn = true;    // プッシュ通知オン;
            });

            pushNotificationOffButton.OnOneClick(() => {

                pushNotificationOnButtonIcon.SetActive(false);
                pushNotificationOffButtonIcon.SetActive(true);
                SettingManager.PushNotificationOn = false;      // プッシュ通知オフ;
            });
        }
    }
}
