/*
 * Converts tutorial progress stages to and from integers for storage, and maps each stage to the
 * stage it falls back to on recovery.
 */
using System.Collections.Generic;

namespace Minerel.Tutorial
{
    public class TutorialProgressUtil
    {
        /// <summary>
        /// Stages listed as their own value are kept; the others fall back. For example,
        /// TermsOfService recovers to DownloadCompleted and MatchPartBStart_2 to MyPage. Indexing
        /// with an unlisted stage throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<TutorialProgress, TutorialProgress> RecoveryPoint = new Dictionary<TutorialProgress, TutorialProgress>()
        {
            {TutorialProgress.DownloadCompleted, TutorialProgress.DownloadCompleted},
            {TutorialProgress.TermsOfService, TutorialProgress.DownloadCompleted},
            {TutorialProgress.MatchPartAStart, TutorialProgress.MatchPartAStart},
            {TutorialProgress.MatchPartACompleted, TutorialProgress.MatchPartAStart},
            {TutorialProgress.OpeningAnimation_2, TutorialProgress.MatchPartAStart},
            {TutorialProgress.TutorialGatcha, TutorialProgress.MatchPartAStart},
            {TutorialProgress.MyPage, TutorialProgress.MyPage},
            {TutorialProgress.MatchPartBStart_1, TutorialProgress.MyPage},
            {TutorialProgress.MatchPartBStart_2, TutorialProgress.MyPage},
            {TutorialProgress.MatchPartBCompleted, TutorialProgress.MatchPartBCompleted},
            {TutorialProgress.Awakening, TutorialProgress.MatchPartBCompleted},
            {TutorialProgress.PlayerDataRegistration, TutorialProgress.MatchPartBCompleted},
        };

        public static int ToInt(TutorialProgress fromVal)
        {
            return (int) fromVal;
        }

        /// <summary>
        /// No range check: any int, including values TutorialProgress does not define, is cast as
        /// it is.
        /// </summary>
        public static TutorialProgress ToEnum(int fromVal)
        {
            return (TutorialProgress) fromVal;
        }

        /// <summary>
        /// 最大値を返す
        /// </summary>
        /// <returns></returns>
        public static int TutorialProgressMax()
        {
            // A fixed constant, not derived from the members of TutorialProgress.
            return 999;
        }
    }
}
