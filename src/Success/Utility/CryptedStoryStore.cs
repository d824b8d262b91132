/*
 * Keeps one encrypted backup of story data. SaveBackup serializes an object to JSON and encrypts
 * it into a file under the persistent data path, using a freshly generated Rijndael key and IV.
 * The key and IV are stored in player prefs. LoadBackup reads both back and decrypts the file. Any
 * failure while loading deletes the prefs entry and the file, and the method returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Success.Utility
{
    public static class CryptedStoryStore
    {
        static readonly string BackupKey = "Success.Backup";
        static readonly string BackupFilename = "SuccessBackup";

        /// <summary>
        /// The path is fixed, so each save replaces the previous file.
        /// </summary>
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, BackupFilename); } }

        public static void SaveBackup(object backupData)
        {
            var jsonData = JsonWriter.Serialize(backupData);
            var combinedKey = WriteData(jsonData);
            // Prefs are updated only when the write succeeded; a failed write returns null and
            // leaves the prefs unchanged.
            if (!string.IsNullOrEmpty(combinedKey)) {
                PrefUtil.SetString(BackupKey, combinedKey);
                PrefUtil.Save();
            }
        }

        public static T LoadBackup<T>() where T : class
        {
            // Every exception is caught, including a malformed key string or unreadable JSON, so
            // callers only ever receive an object or null.
            try {
                string combinedKey = PrefUtil.GetString(BackupKey);
                if(!string.IsNullOrEmpty(combinedKey)) {
                    var jsonData = ReadData(combinedKey);
                    if (!string.IsNullOrEmpty(jsonData)) {
                        var csv = JsonReader.Deserialize<T>(jsonData);
                        if (csv != null) {
                            return csv;
                        }
                    }
                }
            }
            catch
            { }

            // Reached on any missing, empty or unreadable data, and also clears the stored backup.
            DeleteBackup();
            return null;
        }

        public static void DeleteBackup()
        {
            PrefUtil.DeleteKey(BackupKey);
            PrefUtil.Save();
            DeleteData();
        }

        static string WriteData(string data)
        {
            string filePath = FilePath;
            try
            {
                // FileMode.Create creates the file or truncates an existing one.
                using (FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    return Encrypt(data, file);
                }
            }
            catch
            {
                Debug.Log("データの暗号化と書き込みに失敗");
            }

            return null;
        }

        static string ReadData(string combinedKey)
        {
            string filePath = FilePath;
            try
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    return Decrypt(file, combinedKey);
                }
            }
            catch
            {
                Debug.Log("データの復号化と読み込みに失敗");
            }

            return null;
        }

        static void DeleteData()
        {
            string filePath = FilePath;
            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
        }

        static string Encrypt(string input, Stream output)
        {
            var rijndael = new RijndaelManaged();
            // A new key and IV are generated on every save, so a key string from an earlier save
            // cannot read a newer file.
            rijndael.GenerateKey();
            rijndael.GenerateIV();

            using (var encryptor = rijndael.CreateEncryptor())
            using (var cryptStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
            using (var writer = new StreamWriter(cryptStream))
            {
                writer.Write(input);

                // The key string is built inside the using block, but the final encrypted block
                // reaches the file only when the writer and crypto stream are disposed on return.
                var key = Convert.ToBase64String(rijndael.Key);
                var iv = Convert.ToBase64String(rijndael.IV);
                // Base64 never contains a comma, so Decrypt can split on it: the first part is the
                // key and the second is the IV.
                var combinedKey = key + "," + iv;
                return combinedKey;
            }
        }

        static string Decrypt(Stream input, string combinedKey)
        {
            // A string without a comma makes keys[1] throw, which ReadData catches and turns into
            // null.
            var keys = combinedKey.Split(',');
            var rijndael = new RijndaelManaged();
            rijndael.Key = Convert.FromBase64String(keys[0]);
            rijndael.IV = Convert.FromBase64String(keys[1]);

            using (var decryptor = rijndael.CreateDecryptor())
            using (var cryptStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(cryptStream))
            {
                return reader.ReadToEnd();
            }
        }

    }
}
