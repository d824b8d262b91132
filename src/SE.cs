namespace Minerel
{
    /// <summary>
    /// SEの番号(se_005 なら 5)
    /// </summary>
    public static class SE
    {
        /// <summary>
        /// エラー。エラーダイアログと一緒に鳴らす
        /// </summary>
        public const int Error = 5;
    }
}
