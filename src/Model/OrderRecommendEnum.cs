namespace Minerel.Model
{
    /// <summary>
    /// What the recommended order weighs. The recommend dialog closes with None, which its caller
    /// reads as Cancel.
    /// </summary>
    public enum OrderRecommendEnum
    {
        None,
        Cancel = None,
        Balance,
        Condition,
        Flower,
        Butterfly,
        Wind,
        Moon,
    }
}
