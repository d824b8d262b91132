/*
 * Numbers run from 1 to 12 in the order of the steps, then jump to 999 for the finished state, so
 * every listed step compares below completion.
 */
namespace Minerel.Tutorial
{
    /// <summary>
    /// チュートリアルの進行状況。値はサーバーと端末に保存されるので、進む順に大きくなる。
    /// </summary>
    public enum TutorialProgress
    {
        DownloadCompleted = 1,
        TermsOfService = 2,
        MatchPartAStart = 3,
        MatchPartACompleted = 4,
        OpeningAnimation_2 = 5,
        TutorialGatcha = 6,
        MyPage = 7,
        MatchPartBStart_1 = 8,
        MatchPartBStart_2 = 9,
        MatchPartBCompleted = 10,
        Awakening = 11,
        PlayerDataRegistration = 12,
        ProgressCompleted = 999,
    }
}
