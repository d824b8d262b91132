using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// 開催中のイベント一覧
    /// </summary>
    public class EventMatches
    {
        public List<EventMatch> events;
    }

    /// <summary>
    /// イベント
    /// </summary>
    public class EventMatch
    {
        public uint id;

        /// <summary>
        /// 終了日時 (UnixTime)
        /// </summary>
        public long endAt;

        /// <summary>
        /// 合計評価点
        /// </summary>
        public uint totalPoint;

        /// <summary>
        /// ストーリーボタンの状態 (SharedConstants.I.events.storyPageButtonStatus)
        /// </summary>
        public int storyButtonStatus;
        public uint? episodeId;
        public uint? announcementId;
        public int backgroundImageId;
        public int bannerImageId;
        public List<EventMatchMatch> matches;
    }
}
