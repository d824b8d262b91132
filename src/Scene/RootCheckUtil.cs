/*
 * Checks a fixed list of file paths where su binaries or the Superuser app would sit.
 */
using System.IO;

namespace Minerel.Scene
{
    /// <summary>
    /// root化端末検知: 端末に su コマンドか Superuser が置かれているか.
    /// </summary>
    public static class RootCheckUtil
    {
        private static readonly string[] rootPaths =
        {
            "/system/bin/su",
            "/system/xbin/su",
            "/data/local/bin/su",
            "/data/local/xbin/su",
            "/system/app/Superuser.apk",
        };

        /// <summary>
        /// Returns true at the first listed path that exists and false when none does; File.Exists
        /// also gives false for a path it cannot read.
        /// </summary>
        public static bool IsRoot()
        {
            foreach (var path in rootPaths)
            {
                if (File.Exists(path))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
