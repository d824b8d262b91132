namespace Minerel.Model
{
    /// <summary>
    /// 成長タイプ (the master character's growthType)
    /// </summary>
    public enum GrowthTypeEnum
    {
        Normal,
    }
}
