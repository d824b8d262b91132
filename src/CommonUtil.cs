using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Minerel
{
    public static class CommonUtil
    {
        /// <summary>
        /// "#RRGGBBAA", as a rich text color tag takes it.
        /// </summary>
        public static string ConvertToColorCode(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        /// <summary>
        /// The MD5 of the file's bytes as lowercase hex, the form the asset manifest records.
        /// </summary>
        public static string CreateHash(string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
