/*
 * Binds a CharacterStory to a card in the story character list. An unlocked card shows the
 * character's small texture and is enabled; a locked card shows the lock overlay, has its button
 * disabled and has no texture. The new badge follows isNew in both cases.
 */
using System.Collections.Generic;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class StoryCardListItem : ListItemBase
    {
        private CharacterStory charaStory;

        [SerializeField]
        private RawImage cardImage;

        [SerializeField]
        private GameObject lockGb;

        [SerializeField]
        private GameObject newGb;

        public List<CharacterStory.Story> Stories { get { return charaStory.stories;} }
        public int CharacterId { get { return charaStory.characterId; } }
        public bool Locked { get { return IsLock(charaStory);} }

        public override void SetData(object data)
        {
            charaStory = (CharacterStory)data;

            if (IsLock(charaStory))
            {
                lockGb.SetActive(true);
                Button.enabled = false;
                cardImage.texture = null;
            }
            else
            {
                var character = Manager.Master.Character.Get(charaStory.characterId);
                // If master data has no record, the card is still enabled but keeps whatever
                // texture it had before.
                if (character != null)
                {
                    cardImage.texture = character.GetCharacterSmallTexture();
                }
                Button.enabled = true;
                lockGb.SetActive(false);
            }

            newGb.SetActive(charaStory.isNew());
        }

        private bool IsLock(CharacterStory character)
        {
            // A character id of 0 is treated as locked.
            return character.characterId == 0;
        }
    }
}
