using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// A character whose stories can be read, from /character_stories/profiles.
    /// </summary>
    public class CharacterStoryProfile
    {
        public int characterProfileId;
        public bool displayNew;
    }

    public class CharacterStoryProfileList
    {
        public List<CharacterStoryProfile> profiles;
    }

    /// <summary>
    /// A task that fetches the character story profiles.
    /// </summary>
    public interface ICharacterStoryProfile
    {
        List<CharacterStoryProfile> GetResult();
    }

    /// <summary>
    /// One profile's character cards, from /character_stories/profiles/{id}/characters.
    /// </summary>
    public class CharacterStoryList
    {
        public List<CharacterStory> characters;
    }
}
