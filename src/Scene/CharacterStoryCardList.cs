/*
 * List controller for story cards. GetOpenCount counts the items whose StoryCardListItem is not
 * locked.
 */
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Scene
{
    public class CharacterStoryCardList : ListControllerBase<Minerel.GUI.StoryCardListItem>
    {
        public int GetOpenCount()
        {
            return this.AllItems.FindAll(data => !data.GetComponent<Minerel.GUI.StoryCardListItem>().Locked).Count;
        }
    }
}
