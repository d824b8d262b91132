/*
 * Records in player preferences whether the captain has been changed, as a one-way flag.
 */
namespace Minerel
{
    public class UserDataPrefsUtil
    {
        // 変更済みフラグキー
        private const string captainChangedKey = "HasCaptainChanged";

        /// <summary>
        /// キャプテン変更済みか確認する
        /// </summary>
        /// <returns>変更済みだとtrue</returns>
        public static bool HasCaptainChanged()
        {
            // Only the key's presence is checked, so any stored value, not just 1, counts as
            // changed.
            return PrefUtil.HasKey(captainChangedKey);
        }

        /// <summary>
        /// キャプテン変更済みとして保持
        /// </summary>
        public static void SetCaptainChanged()
        {
            PrefUtil.SetInt(captainChangedKey, 1);
        }
    }
}
