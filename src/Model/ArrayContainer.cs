/*
 * A ScriptableObject asset that wraps a serialized array of any element type.
 */
using UnityEngine;

namespace Minerel.Model
{
    [System.Serializable]
    public class ArrayContainer<T> : ScriptableObject
    {
        [SerializeField]
        public T[] ObjectArray;
    }
}
