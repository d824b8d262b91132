/*
 * Holds the device's authentication state. Two random secrets and the registration, cloud-data and
 * user id flags live in PrefUtil, and the device identifier is held by DeviceInfo. A copy of the
 * identifier goes to GPGSManager. GenerateNewSecrets fills in only the secrets that are missing.
 * SetIdentifier stores a new identifier, resets the token expiry and marks the device registered,
 * and DeleteIdentifierPrefs clears that same state. The debug user id flag is read through
 * PlayerPrefs directly rather than through PrefUtil.
 */
using System;
using UnityEngine;
using OAuth2MacRails;
using UnityNativeDeviceInfo;

namespace Minerel
{
    public class AuthUtil
    {
        private const string UdidSecretKey = "Auth.UDIDSecret";
        private const string IdentifierSecretKey = "Auth.IdentifierSecret";
        private const string IdentifierRegisteredKey = "Auth.IdentifierRegistered";
        private const string UsedCloudAuthData = "Tutorial.UsedAuthData";
        private const string IdentifierPathPrefix = "identifier_";
        private const string UserIdPathPrefix = "Auth.UserId";

        // 防止 UserIdでログインされてしまう問題の対策 (Debug情報は見るけど、他人のユーザーデータを見たくない
        public static readonly string DebugDisableAuthUserIdKey = "Debug.DisableAuthUserId";

        /// <summary>
        /// True only when both secret keys exist in PrefUtil.
        /// </summary>
        static public bool HasSecrets()
        {
            return PrefUtil.HasKey(UdidSecretKey) && PrefUtil.HasKey(IdentifierSecretKey);
        }

        static public void GenerateNewSecrets()
        {
            // Secrets that already exist are kept, so calling this again changes nothing.
            if (string.IsNullOrEmpty(UDIDSecret))
            {
                Guid raw = Guid.NewGuid();
                // The "N" format gives 32 hex digits with no hyphens, so the substring keeps the
                // whole GUID string.
                UDIDSecret = raw.ToString("N").Substring(0,32);
            }

            if (string.IsNullOrEmpty(IdentifierSecret))
            {
                IdentifierSecret = Guid.NewGuid().ToString("N").Substring(0,32);
            }
        }

        /// <summary>
        /// Any exception from DeviceInfo is logged and treated as not registered.
        /// </summary>
        static public bool IsRegistered()
        {
            bool result = false;
            try
            {
                result = !string.IsNullOrEmpty(DeviceInfo.Instance.GetIdentifier());
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// True when DeviceInfo still holds an identifier but the local registered flag is missing,
        /// which is the case after SetIdentifier's flag has been deleted from prefs.
        /// </summary>
        static public bool HasAuthenticationInfoWithoutRegistration()
        {
            return IsRegistered() && !PrefUtil.HasKey(IdentifierRegisteredKey);
        }

        static public string UDIDSecret
        {
            get { return PrefUtil.GetString(UdidSecretKey); }
            // Each write is saved at once so the secret survives a crash or restart.
            set
            {
                PrefUtil.SetString(UdidSecretKey, value);
                PrefUtil.Save();
            }
        }

        static public string IdentifierSecret
        {
            get { return PrefUtil.GetString(IdentifierSecretKey); }
            set
            {
                PrefUtil.SetString(IdentifierSecretKey, value);
                PrefUtil.Save();
            }
        }

        /// <summary>
        /// Removes the identifier from DeviceInfo first, then deletes every key that SetRegistered,
        /// SetCloudAuthDataUsed, SetUserId and the secret setters write, and finishes with a single
        /// Save.
        /// </summary>
        static public void DeleteIdentifierPrefs()
        {
            DeviceInfo.Instance.DeleteIdentifier();
            PrefUtil.DeleteKey(UdidSecretKey);
            PrefUtil.DeleteKey(IdentifierSecretKey);
            PrefUtil.DeleteKey(IdentifierRegisteredKey);
            PrefUtil.DeleteKey(UsedCloudAuthData);
            PrefUtil.DeleteKey(UserIdPathPrefix);
            PrefUtil.Save();
        }

        static public string RandomUDID()
        {
            // ランダムのGUIDにベンダーのUDIDを後ろに連結する。
            string rawUDID = Guid.NewGuid().ToString("N") + DeviceInfo.Instance.UDIDForVendor();
            // The result is 32 hex characters followed by the vendor id, capped at 255 characters;
            // a 36-character vendor id, for example, gives 68 characters.
            return rawUDID.Substring(0,Math.Min(rawUDID.Length, 255));
        }

        static public void SetIdentifier(string identifier)
        {
            DeviceInfo.Instance.SetIdentifier(identifier);
            // The token's expiry is zeroed whenever the identifier changes, and the device is then
            // flagged as registered.
            OAuth2MacToken.Instance.ExpireAt = 0;
            SetRegistered();
        }

        static public string GetGPGSIdentifier()
        {
            return DeviceInfo.Instance.MacAddress();
        }

        /// <summary>
        /// When not logged in, the identifier and device info are written only inside the sign-in
        /// callback and only if it reports success; a failed sign-in writes nothing and reports
        /// nothing.
        /// </summary>
        static public void SaveCloud(string identifier)
        {
            GPGSManager gpgsManager = new GPGSManager();
            if (!gpgsManager.IsLogined())
            {
                gpgsManager.SignIn(delegate (bool success)
                {
                    if (success)
                    {
                        gpgsManager.SetIdentifier(identifier);
                        gpgsManager.SetDeviceInfo(GetGPGSIdentifier());
                    }
                });
            }
            else
            {
                gpgsManager.SetIdentifier(identifier);
                gpgsManager.SetDeviceInfo(GetGPGSIdentifier());
            }
        }

        static public void SetRegistered()
        {
            PrefUtil.SetInt(IdentifierRegisteredKey, 1);
            PrefUtil.Save();
        }

        /// <summary>
        /// True once SetCloudAuthDataUsed has run, until DeleteIdentifierPrefs deletes the key.
        /// </summary>
        static public bool GetCloudAuthData()
        {
            return PrefUtil.HasKey(UsedCloudAuthData);
        }

        static public void SetCloudAuthDataUsed()
        {
            PrefUtil.SetInt(UsedCloudAuthData, 1);
        }

        static public string GetDebugDisableUserId()
        {
            // prefUtilは起動早々のエラーになる
            // (ディレクトリーが作れなくて書き込みが出来ない為だと思われる
            // PlayerPrefsのほうだと正常に読める為こちらを使います
            return PlayerPrefs.GetString(DebugDisableAuthUserIdKey);
        }

        /// <summary>
        /// For example, an Environment of "dev" gives "identifier_dev".
        /// </summary>
        static public string GetIdentifierPathByEnvironment()
        {
            return IdentifierPathPrefix + GameDefine.Environment;
        }

        static public void SetUserId(string value)
        {
            PrefUtil.SetString(UserIdPathPrefix, value);
        }

        static public string GetUserId()
        {
            return PrefUtil.GetString(UserIdPathPrefix);
        }
    }
}
