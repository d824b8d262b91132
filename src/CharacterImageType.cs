namespace Minerel
{
    /// <summary>
    /// Which character image a thumbnail shows.
    /// </summary>
    public enum CharacterImageType
    {
        Large,
        Small,
        Sd,
    }
}
