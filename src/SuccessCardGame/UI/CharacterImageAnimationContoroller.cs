/*
 * Gives every assigned character image the material looked up for one image id, calling the lookup
 * once per image rather than sharing one result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    /// <summary>
    /// キャラクターの絵を使う演出。すべての絵を同じキャラクターにする
    /// </summary>
    public class CharacterImageAnimationContoroller : SuccessCardAnimationController
    {
        [SerializeField] Image[] _characterImages;

        public void SetAllCharacterToSameImage(int imageId)
        {
            foreach (var characterImage in _characterImages)
            {
                characterImage.material = CharacterImageExtension.GetCharacterMaterialInstance(imageId);
            }
        }
    }
}
