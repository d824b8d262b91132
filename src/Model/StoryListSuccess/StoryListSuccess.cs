/*
 * Declares the data shapes for chapter, section and partner character lists, where each section
 * stores its state as an int and exposes it as an enum.
 */
using System.Collections.Generic;
using Minerel.Manager;

namespace Minerel.Model.StoryListSuccess
{
    /// <summary>
    /// Types here mirror the story list response and are separate from the Chapter and Section in
    /// Minerel.Model.
    /// </summary>
    public class ChapterList
    {
        public List<Chapter> chapters { get; set; }
    }

    public class Chapter
    {
        public int id { get; set; }
        public string title { get; set; }

        public List<int> characterProfileIds;
    }

    public class SectionList
    {
        public List<Section> sections { get; set; }
    }

    public class Section
    {
        public int sectionNumber { get; set; }
        public string title { get; set; }
        public int level { get; set; }
        public int state { get; set; }
        public int episodeId { get; set; }

        [Pathfinding.Serialization.JsonFx.JsonIgnore]
        public State StateEnum { get { return (State)state; } }

        public enum State
        {
            Revealed = 0,       // 開示済み
            Readable = 1,       // 読める状態
        }

        /// <summary>
        /// StateEnum casts without any check, so a number other than 0 or 1 becomes an unnamed enum
        /// value. IsUnlocked is true only for 1 (Readable), so a Revealed section, or any other
        /// number, counts as locked.
        /// </summary>
        public bool IsUnlocked()
        {
            return StateEnum == State.Readable;
        }
    }

    public class PartnerCharacterList
    {
        public List<PartnerCharacter> partnerCharacters { get; set; }
    }

    public class PartnerCharacter
    {
        public int characterProfileId { get; set; }
        public List<Section> sections { get; set; }
    }
}
