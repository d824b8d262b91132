namespace Minerel.Model
{
    /// <summary>
    /// ポジション適性. 0 is no suitability, as an unlisted position reads.
    /// </summary>
    public enum PositionSuitabilityEnum
    {
        None,
        Triangle,
        SingleCircle,
        DoubleCircle,
    }
}
