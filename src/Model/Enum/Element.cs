namespace Minerel.Model.Enum
{
    /// <summary>
    /// 属性. The values are the master's element numbers, 1 to 4.
    /// </summary>
    public enum Element
    {
        Flower = 1,
        Butterfly,
        Wind,
        Moon,
    }
}
