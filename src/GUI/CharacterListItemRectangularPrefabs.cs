/*
 * Holds an inspector-assigned array of rectangular list item prefabs and returns that same array
 * from GetPrefabs.
 */
using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// ポジションごとの矩形キャラクターリストアイテムプレハブ集
    /// </summary>
    public class CharacterListItemRectangularPrefabs : MonoBehaviour
    {
        [SerializeField]
        private CharacterListItemRectangular[] prefabs;

        public CharacterListItemRectangular[] GetPrefabs()
        {
            return prefabs;
        }
    }
}
