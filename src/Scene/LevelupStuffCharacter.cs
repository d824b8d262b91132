/*
 * Displays a character's small texture from its master data in a RawImage; a null character
 * throws, since its master is read directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.Network;
using Minerel.Model;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class LevelupStuffCharacter : MonoBehaviour
	{
        [SerializeField] private RawImage characterImage;

        public void SetCharacter(Character character)
        {
            characterImage.texture = character.CharacterMaster.GetCharacterSmallTexture();
        }
    }
}
