/*
 * Holds card-game sound-effect numbers, nested by symbol group.
 */
namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// SEの番号(se_097 なら 97)
    /// </summary>
    public static class SoundSymbolMapping
    {
        public static class SeSymbol
        {
            public const int SE_00097 = 97;
        }
    }
}
