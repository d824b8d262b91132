/*
 * A list controller whose rows are PlayerChapterListItem entries.
 */
using Minerel.GUI;
using UnityEngine;

namespace Minerel.Scene
{
    public class StoryCharacterSelect : ListControllerBase<PlayerChapterListItem>
    {

    }
}
