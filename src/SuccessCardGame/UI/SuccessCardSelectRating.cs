/*
 * Shows one of several rating objects. The rate maps to index rate minus two, e.g. rate 4 lights
 * index 2, and a rate with no matching index hides all of them.
 */
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// カード選択時の面白指数
    /// </summary>
    public class SuccessCardSelectRating : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _ratingObjects;

        /// <summary>
        /// rate = 2のときindex = 0
        /// </summary>
        public void ShowRating(int rate)
        {
            for (int i = 0; i < _ratingObjects.Length; i++)
            {
                // Turning each object off first gives the chosen one a fresh disable and enable,
                // even when it was already active.
                _ratingObjects[i].SetActive(false);
                _ratingObjects[i].SetActive(i == rate - 2);
            }
        }
    }
}
