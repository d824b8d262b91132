/*
 * Exposes the prefab's serialized button so SuccessMatchPreparationScene can wire the click after
 * instantiating the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessMatchPlayBallButton : MonoBehaviour
    {
        [SerializeField]
        private Button _playBallButton;

        public Button PlayBallButton
        {
            get
            {
                return _playBallButton;
            }
        }
    }
}
