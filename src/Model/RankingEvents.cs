using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// ランキングイベント
    /// 開催中のランキングイベントのリスト
    /// </summary>
    public class RankingEvents
    {
        /// <summary>
        /// Null when the response carries no list, so callers iterating this must check it first.
        /// </summary>
        public List<RankingEvent> rankingEvents;
    }

    /// <summary>
    /// The four UnixTime fields mark the phases in order: notice, game period, then result
    /// announcement.
    /// </summary>
    public class RankingEvent
    {
        /// <summary>
        /// ランキングイベントID
        /// </summary>
        public uint id;

        /// <summary>
        /// 内容
        /// </summary>
        public string content;

        /// <summary>
        /// ランキング集計確定フラグ
        /// </summary>
        public bool isAggregated;

        /// <summary>
        /// 告知期間開始時刻
        /// UnixTime
        /// </summary>
        public int noticeStartAt;

        /// <summary>
        /// ゲーム期間開始時刻
        /// UnixTime
        /// </summary>
        public int gameStartAt;

        /// <summary>
        /// ゲーム期間終了時刻
        /// UnixTime
        /// </summary>
        public int gameEndAt;

        /// <summary>
        /// 結果発表終了時刻
        /// UnixTime
        /// </summary>
        public int resultEndAt;
    }
}
