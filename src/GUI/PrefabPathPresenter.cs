/*
 * Supplies RuntimePresenter with a prefab loaded from a serialized resource path and caches the
 * loaded object. In play mode the load goes through ResourceManager, and in the editor through
 * Resources.Load, so the path must resolve both ways.
 */
using UnityEngine;

namespace Minerel.GUI
{
    [ExecuteInEditMode]
    public class PrefabPathPresenter : RuntimePresenter
    {
        [SerializeField]
        string prefabPath;

        GameObject prefab;

        protected override GameObject Prefab
        {
            get
            {
                // Unity's bool conversion also treats a destroyed object as missing, so the cache
                // reloads after the asset is gone; an empty path yields null and nothing is
                // instantiated.
                if (!prefab)
                {
                    prefab = LoadPrefab();
                }
                return prefab;
            }
        }

        GameObject LoadPrefab()
        {
            if (string.IsNullOrEmpty(prefabPath))
            {
                return null;
            }

            if (Application.isPlaying)
            {
                return PersistentSingleton<Manager.ResourceManager>.I.LoadObject<GameObject>(prefabPath);
            }
            else
            {
                return Resources.Load<GameObject>(prefabPath);
            }
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            // The cached prefab is cleared after the base class has destroyed the instantiated
            // content.
            prefab = null;
        }
    }
}
