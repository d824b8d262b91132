/*
 * Keeps string preferences as a JSON dictionary in prefs.json inside a prefs folder under
 * persistentDataPath. The Values property loads the file lazily and reloads it whenever the
 * computed path changes. Every setter and DeleteKey updates the dictionary and then calls Save,
 * which rewrites the whole file. Numbers are stored as invariant-culture text and read back with
 * TryParse, so a missing or unparsable entry yields the caller's default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Minerel
{
    /// <summary>
    /// Preferences kept in a file of their own under persistentDataPath rather than in
    /// PlayerPrefs. Values are held as text and written out on every change, as PlayerPrefs are.
    /// </summary>
    public static class PrefUtil
    {
        private const string DirectoryName = "prefs";
        private const string FileName = "prefs.json";

        private static Dictionary<string, string> values;
        private static string loadedPath;

        private static string FilePath
        {
            get { return Path.Combine(Path.Combine(Application.persistentDataPath, DirectoryName), FileName); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                // Checking the path as well as null makes a changed persistentDataPath read the
                // file found there instead of reusing the dictionary loaded from the old one.
                if (values == null || loadedPath != FilePath)
                {
                    Load();
                }
                return values;
            }
        }

        private static void Load()
        {
            // Cleared first, so a missing file, or JSON that deserializes to null, ends with an
            // empty dictionary rather than stale values.
            values = null;
            loadedPath = FilePath;
            if (File.Exists(FilePath))
            {
                values = JsonReader.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
            }
            if (values == null)
            {
                values = new Dictionary<string, string>();
            }
        }

        public static void Save()
        {
            // CreateDirectory does nothing when the folder already exists, so the first save is
            // what creates the prefs folder.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonWriter.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            // The file is rewritten even when the key was not present.
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            // Text such as "abc" or "3000000000", which is above int.MaxValue, fails the parse and
            // yields defaultValue.
            if (Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static long GetLong(string key, long defaultValue = 0L)
        {
            string value;
            long result;
            if (Values.TryGetValue(key, out value) && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultValue;
        }

        public static void SetLong(string key, long value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }
    }
}
