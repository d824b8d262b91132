/*
 * Groups fixed sound effect numbers; SE_BUTTON_NG is 5, the same number SE.Error uses for the
 * error sound.
 */
namespace Minerel.Scene
{
    /// <summary>
    /// 固定SEの番号. AudioManager.PlaySe(int) に渡す.
    /// </summary>
    public static class AudioDefine
    {
        public static class SeID
        {
            public const int SE_TAB = 1;
            public const int SE_CANCEL = 4;
            public const int SE_BUTTON_NG = 5;
            public const int SE_BUTTON_OK = 6;
        }
    }
}
