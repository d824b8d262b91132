using System.Text;
using System.Text.RegularExpressions;

namespace Minerel.Scene
{
    /// <summary>
    /// Checks of what the player types into the account forms. A null string passes none of the
    /// checks, and counts as blank.
    /// </summary>
    public static class StringExtension
    {
        private static readonly Regex emailAddressPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private static readonly Regex passwordPattern = new Regex(@"^[0-9A-Za-z]+$");

        /// <summary>
        /// 空か空白(全角を含む)だけか
        /// </summary>
        public static bool IsSpace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        public static bool IsEmailAddress(this string str)
        {
            return str != null && emailAddressPattern.IsMatch(str);
        }

        /// <summary>
        /// 半角英数字で minLength 文字以上 maxLength 文字以下
        /// </summary>
        public static bool IsPassword(this string str, int minLength, int maxLength)
        {
            return str != null && str.Length >= minLength && str.Length <= maxLength && passwordPattern.IsMatch(str);
        }

        /// <summary>
        /// 全角英数字を半角にし、前後の空白を除く
        /// </summary>
        public static string NormalizePassword(this string str)
        {
            if (str == null)
            {
                return string.Empty;
            }
            return str.Normalize(NormalizationForm.FormKC).Trim();
        }
    }
}
