/*
 * List controller for a character's story sections. It also shows the character's small card
 * texture, known-as name and full profile name, and it counts the unlocked sections.
 */
using UnityEngine;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Scene;
using UniRx;
using Minerel.GUI;
using Minerel.Tutorial;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class CharcterStoryChapterList : ListControllerBase<PlayerStorySectionListItem>
    {
        [SerializeField] private RawImage cardImage = default;
        [SerializeField] private Text subName = default;
        [SerializeField] private Text characterName = default;

        public void SetCharacter(int characterId) {
            // The id must exist in the Character master, because its record supplies all three
            // displayed values.
            var chara = Minerel.Manager.Master.Character.Get(characterId);
            cardImage.texture = chara.GetCharacterSmallTexture();
            subName.text = chara.asKnownAs;
            characterName.text = chara.GetCharacterProfile().FullName;
        }

        public int GetOpenCount()
        {
            // Counts items whose PlayerStorySectionListItem is not locked, e.g. 5 items with 2
            // locked gives 3.
            return this.AllItems.FindAll(data => !data.GetComponent<Minerel.GUI.PlayerStorySectionListItem>().Locked).Count;
        }

    }
}
