/*
 * One deck slot on the result screen. It exposes the slot's level gauge for the parent to drive,
 * and shows the character thumbnail through the CharacterListItem hosted by its PrefabPresenter,
 * returning quietly when that content is absent.
 */
using UnityEngine;
using Minerel.GUI;
using Minerel.Model;

namespace Minerel.Scene.MatchResult
{
    public class DeckCharacter : MonoBehaviour
    {
        [SerializeField] private LevelupGuage levelupGuage = null;
        [SerializeField] private PrefabPresenter thumbnailObl = null;

        public LevelupGuage LevelupGuage
        {
            get { return this.levelupGuage; }
        }

        public void SetThumbnail(Character character)
        {
            var content = this.thumbnailObl.GetContent<CharacterListItem>();
            if (content == null)
            {
                return;
            }

            content.SetCharacter(character);
        }

    }
}
