/*
 * Keeps an in-memory map from keys to file hashes, together with a manifest version string. The
 * map is saved as a JSON file of two parallel arrays under the persistent data path, and the
 * version is kept in PlayerPrefs. Whichever of SaveHash, IsSameFile or SaveHashes runs first loads
 * the map lazily. Changes stay in memory until SaveHashes writes the whole map back, and
 * DeleteHashes removes both the file and the version key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Minerel
{
    public static class AssetCacheUtil
    {
        /// <summary>
        /// JsonUtility cannot serialize a Dictionary, so the map is stored as two arrays paired by
        /// index: files[i] is the key whose hash is hashes[i].
        /// </summary>
        [Serializable]
        public class HashStore
        {
            public string[] hashes;
            public string[] files;
        }

        /// <summary>
        /// Null means the map has not been loaded yet; every accessor except DeleteHashes calls
        /// LoadHashes first.
        /// </summary>
        public static Dictionary<string, string> hashMap;

        static AssetCacheUtil()
        {
        }

        static string FileHashesCachePath
        {
            get
            {
                return Application.persistentDataPath + "/manifest/filehashes.json";
            }
        }

        const string ManifestVersion = "manifest_version";

        public static void SaveHash(string key, string value)
        {
            if (null == hashMap)
                LoadHashes();

            hashMap[key] = value;
        }

        /// <summary>
        /// Returns false whenever filePath does not exist, whatever is cached. Otherwise value is
        /// compared with the cached hash for key. On a cache miss the file on disk is hashed and
        /// that hash is cached under key, so the answer then reflects the file's current contents.
        /// </summary>
        public static bool IsSameFile(string key, string value, string filePath)
        {
            if (null == hashMap)
                LoadHashes();

            if (!File.Exists(filePath))
            {
                return false;
            }

            string oldValue;
            if (hashMap.TryGetValue(key, out oldValue))
            {
                return value == oldValue;
            }

            // Cache not found
            oldValue = CommonUtil.CreateHash(filePath);
            hashMap[key] = oldValue;

            return value == oldValue;
        }

        public static void SaveManifestVersion(string version)
        {
            PlayerPrefs.SetString(ManifestVersion, version);
        }

        /// <summary>
        /// Both conditions must hold: the version saved by SaveManifestVersion equals version, and
        /// the file at filePath exists.
        /// </summary>
        public static bool HasSameManifest(string version, string filePath)
        {
            string manifestVersion = PlayerPrefs.GetString(ManifestVersion);

            return manifestVersion == version && File.Exists(filePath);
        }

        public static void LoadHashes()
        {
            if (!File.Exists(FileHashesCachePath))
            {
                hashMap = new Dictionary<string, string>();
                return;
            }

            string jsonContent = File.ReadAllText(FileHashesCachePath);
            HashStore hashStore = JsonUtility.FromJson<HashStore>(jsonContent);
            // If the arrays differ in length, the extra entries are ignored; for example, 5 files
            // and 4 hashes load only the first 4 pairs. A repeated file name keeps the hash from
            // the later index.
            int length = Mathf.Min(hashStore.files.Length, hashStore.hashes.Length);
            hashMap = new Dictionary<string, string>(length);
            for (var i = 0; i < length; i ++)
            {
                hashMap[hashStore.files[i]] = hashStore.hashes[i];
            }
        }

        /// <summary>
        /// The manifest directory must already exist, because WriteAllText does not create it.
        /// </summary>
        public static void SaveHashes()
        {
            if (null == hashMap)
                LoadHashes();

            var hashStore = new HashStore();
            hashStore.files = new string[hashMap.Count];
            hashStore.hashes = new string[hashMap.Count];
            int i = 0;
            // Dictionary enumeration order decides the array order, but the shared index i keeps
            // each key next to its own hash.
            foreach (var pair in hashMap)
            {
                hashStore.files[i] = pair.Key;
                hashStore.hashes[i] = pair.Value;
                i++;
            }
            var jsonContent = JsonUtility.ToJson(hashStore);
            File.WriteAllText(FileHashesCachePath, jsonContent);
        }

        public static void DeleteHashes()
        {
            if (File.Exists(FileHashesCachePath))
            {
                File.Delete(FileHashesCachePath);
                // The map is dropped only when the file existed; the next access reloads it, finds
                // no file and starts with an empty map.
                hashMap = null;
            }
            PlayerPrefs.DeleteKey(ManifestVersion);
        }

    }
}
