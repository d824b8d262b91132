namespace Minerel.Model
{
    /// <summary>
    /// How well a level-up went, as the server answers it; each has its own cut-in effect.
    /// </summary>
    public enum LevelupQuality
    {
        Normal,
        Great,
        Super,
    }
}
