using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// ランキングイベントのマスタモデル
    /// </summary>
    [Serializable]
    public class RankingEvent : IMasterRecordKey
    {
        /// <summary>
        /// ランキングイベントID
        /// </summary>
        public int id;

        /// <summary>
        /// ランキングイベントタイトル
        /// </summary>
        public string title;

        /// <summary>
        /// ランキングイベント説明
        /// </summary>
        public string content;

        /// <summary>
        /// ランキング準備開始日
        /// </summary>
        public string noticeStartAt;

        /// <summary>
        /// ランキング開始日
        /// </summary>
        public string gameStartAt;

        /// <summary>
        /// ランキング終了日
        /// </summary>
        public string gameEndAt;

        /// <summary>
        /// ランキング集計終了日
        /// </summary>
        public string resultEndAt;


        /// <summary>
        /// Parameterless constructor for deserialization. The date fields stay raw strings and are
        /// parsed by the caller.
        /// </summary>
        public RankingEvent()
        {
        }

        /// <summary>
        /// Keyed by id, so each ranking event needs a unique id.
        /// </summary>
        public int RecordKey => this.id;
    }
}
