namespace Minerel
{
    /// <summary>
    /// SEの番号(se_001 なら 1)
    /// </summary>
    public static class SoundEffectID
    {
        /// <summary>
        /// 決定
        /// </summary>
        public const int SELECT_SE2 = 1;
    }
}
