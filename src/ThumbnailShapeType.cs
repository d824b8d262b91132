namespace Minerel
{
    /// <summary>
    /// The shape of a character thumbnail, which picks its background and frame sprites.
    /// </summary>
    public enum ThumbnailShapeType
    {
        Rectangle,
        Square,
        Landscape,
        Obl,
    }
}
