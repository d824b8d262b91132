/*
 * Holds card-game BGM numbers, where each number matches the digits of its file name.
 */
namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// カードゲームで流すBGMの番号(bgm_004 なら 4)
    /// </summary>
    public static class BgmFile
    {
        public const int Test4 = 4;
        public const int Test22 = 22;
    }
}
