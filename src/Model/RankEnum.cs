namespace Minerel.Model
{
    /// <summary>
    /// Potential rank, 0 (G) to 7 (S).
    /// </summary>
    public enum RankEnum
    {
        G,
        F,
        E,
        D,
        C,
        B,
        A,
        S,
    }
}
