namespace Minerel.Model.Enum
{
    /// <summary>
    /// A training story's point grade, G (0) to SSS (9).
    /// </summary>
    public enum StoryRank
    {
        G,
        F,
        E,
        D,
        C,
        B,
        A,
        S,
        SS,
        SSS,
    }
}
