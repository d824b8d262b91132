/*
 * Supplies RuntimePresenter with a prefab assigned directly in the Inspector. Editing the field
 * there marks the presenter dirty, and it rebuilds in LateUpdate.
 */
using UnityEngine;

namespace Minerel.GUI
{
    [ExecuteInEditMode]
    public class PrefabPresenter : RuntimePresenter
    {
        [SerializeField]
        GameObject prefab;

        protected override GameObject Prefab
        {
            get
            {
                return prefab;
            }
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            prefab = null;
        }
    }
}
