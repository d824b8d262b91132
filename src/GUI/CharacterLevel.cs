/*
 * Shows a character's level as text in the assigned Text; SetCharacter expects a non-null
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class CharacterLevel : MonoBehaviour
    {
        [SerializeField]
        protected Text level;


        public void SetCharacter(Model.Character character)
        {
            level.text = character.level.ToString();
        }
    }
}
