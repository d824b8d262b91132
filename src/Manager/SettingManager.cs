/*
 * Persists sound volumes, message speed and the push-notification switch in PlayerPrefs through
 * static properties. The volume setters pass the value to AudioManager first and then store it.
 * The getters only read PlayerPrefs and fall back to a fixed default when the key is absent.
 */
using UnityEngine;

namespace Minerel.Manager
{
    public class SettingManager : PersistentSingleton<SettingManager>
    {
        /// <summary>
        /// メッセージ速度の速度
        /// </summary>
        public struct MessageSpeed
        {
            /// <summary>
            /// Only the ordering is fixed here: the value labelled Slow is the largest and Fast is
            /// the smallest.
            /// </summary>
            public const float Slow = 0.3F;
            public const float Normal = 0.02F;
            public const float Fast = 0.001F;
        }

        static readonly string SeSetting = "SeSetting";
        static readonly string BgmSetting = "BgmSetting";
        static readonly string VoiceSetting = "VoiceSetting";
        static readonly string MessageSpeedSetting = "MessageSpeedSetting";
        static readonly string PushNotificationSetting = "PushNotificationSetting";
        /// <summary>
        /// Used only when no push-notification value has been stored yet.
        /// </summary>
        static bool DefaultPushNotificationSetting = false; // プッシュ通知（デフォルトOFFで各自設定を委ねる設定）

        /// <summary>
        /// SEの音量
        /// </summary>
        public static float SeValue
        {
            get
            {
                // 0.48 is returned until a value has been stored; the BGM and voice getters below
                // do the same with 0.5 and 1.0.
                return PlayerPrefs.GetFloat(SeSetting, 0.48f);
            }

            set
            {
                PersistentSingleton<AudioManager>.I.SeVolume = value;
                PlayerPrefs.SetFloat(SeSetting, value);
            }
        }

        /// <summary>
        /// BGMの音量
        /// </summary>
        public static float BgmValue
        {
            get
            {
                return PlayerPrefs.GetFloat(BgmSetting, 0.5f);
            }

            set
            {
                PersistentSingleton<AudioManager>.I.BgmVolume = value;
                PlayerPrefs.SetFloat(BgmSetting, value);
            }
        }

        /// <summary>
        /// Voiceの音量
        /// </summary>
        public static float VoiceValue
        {
            get
            {
                return PlayerPrefs.GetFloat(VoiceSetting, 1.0f);
            }

            set
            {
                PersistentSingleton<AudioManager>.I.VoiceVolume = value;
                PlayerPrefs.SetFloat(VoiceSetting, value);
            }
        }

        /// <summary>
        /// メッセージ文字の表示速度
        /// </summary>
        public static float MessageSpeedValue
        {
            get
            {
                // The default equals MessageSpeed.Normal, and unlike the volume setters, setting
                // this value informs no other component.
                return PlayerPrefs.GetFloat(MessageSpeedSetting, 0.02f);
            }

            set
            {
                PlayerPrefs.SetFloat(MessageSpeedSetting, value);
            }
        }

        public static bool PushNotificationOn
        {
            get
            {
                // Stored as 1 or 0; any stored value other than 1 reads as off, and a missing key
                // yields the default of false.
                if (PlayerPrefs.HasKey(PushNotificationSetting))
                {
                    return PlayerPrefs.GetInt(PushNotificationSetting) == 1 ? true : false;
                }
                else
                {
                    return DefaultPushNotificationSetting;
                }
            }

            set
            {
                PlayerPrefs.SetInt(PushNotificationSetting, value ? 1 : 0);
            }
        }
    }
}
