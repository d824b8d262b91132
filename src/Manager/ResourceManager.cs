/*
 * Loads a Unity asset of type T by trying each source in a static, configurable order and
 * returning the first object found. LoadObject walks the order and LoadObjectFrom loads from one
 * source, using Resources for local assets and AssetBundleManager for bundles. If every source
 * misses, a warning is logged and null is returned.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Minerel.Manager
{
    /// <summary>
    /// 共通リソース（アトラス・音楽・SE等）はここで読む
    /// AssetESを利用するリソースの読み込みを想定
    /// </summary>
    public class ResourceManager : PersistentSingleton<ResourceManager>
    {
        public enum SourceType
        {
            LocalAsset,
            AssetBundle,
        }

        /// <summary>
        /// This order is shared by every caller, and the default tries asset bundles before local
        /// Resources.
        /// </summary>
        private static SourceType[] sourceOrder = new SourceType[]
        {
            SourceType.AssetBundle,
            SourceType.LocalAsset,
        };

        /// <summary>
        /// Both accessors copy the array, so a caller cannot change the live order through an array
        /// it reads or one it has assigned.
        /// </summary>
        public static SourceType[] SourceOrder
        {
            get { return (SourceType[]) sourceOrder.Clone(); }
            set { sourceOrder = (SourceType[]) value.Clone(); }
        }

        public T LoadObject<T>(string objectName, string subAssetName = null) where T : UnityEngine.Object
        {
            foreach (var sourceType in ResourceManager.sourceOrder)
            {
                var obj = LoadObjectFrom<T>(sourceType, objectName, subAssetName);
                // Unity's object truth test treats null and destroyed objects alike, so either one
                // falls through to the next source.
                if (!obj)
                {
                    continue;
                }

                RecordResourceUsageLog(sourceType.ToString(), objectName);
                return obj;
            }

            Debug.LogWarningFormat("{0} was not found in resources", objectName);
            return null;
        }

        public void RecordResourceUsageLog(string tag, string message)
        {
        }

        static T LoadObjectFrom<T>(SourceType sourceType, string objectName, string subAssetName) where T : UnityEngine.Object
        {
            switch (sourceType)
            {
                case SourceType.LocalAsset:
                    // Without a sub-asset name, the single asset at the path is loaded. With one,
                    // every T at that path is loaded and the first whose name matches exactly is
                    // returned, or null if none matches.
                    if (string.IsNullOrEmpty(subAssetName))
                    {
                        return Resources.Load<T>(objectName);
                    }
                    else
                    {
                        var assets = Resources.LoadAll<T>(objectName);
                        return Array.Find(assets, (a) => a.name.Equals(subAssetName));
                    }
                case SourceType.AssetBundle:
                    return AssetBundleManager.LoadObject<T>(objectName, subAssetName);
                default:
                    return null;
            }
        }
    }
}
