/*
 * Marker component added to each instance a RuntimePresenter creates. It records which presenter
 * and which prefab produced the instance, so the presenter recognizes its existing child instead
 * of creating another.
 */
using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// RuntimePresenterによって生成されたContentをラップする。
    /// RuntimePresenterがContentを一意に見つけられるようにする。
    /// </summary>
    [DisallowMultipleComponent]
    public class RuntimeContent : MonoBehaviour
    {
        [SerializeField]
        public RuntimePresenter presenter;

        [SerializeField]
        public GameObject prefab;

        void OnDestroy()
        {
            presenter = null;
            prefab = null;
        }
    }
}
