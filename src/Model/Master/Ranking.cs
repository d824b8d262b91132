using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// ランキングのマスタモデル
    /// </summary>
    [Serializable]
    public class Ranking : IMasterRecordKey
    {
        public int id;
        public string title;

        /// <summary>
        /// 開始・終了・結果発表終了の日時 (DateTime.Parse で読む)
        /// </summary>
        public string gameStartAt;
        public string gameEndAt;
        public string resultEndAt;

        /// <summary>
        /// 1日の無料挑戦回数
        /// </summary>
        public int freeChallengePerDay;

        /// <summary>
        /// スコアの合計に数えるハイスコアの件数
        /// </summary>
        public int highRecordNumber;
        public int rankingImageId;

        /// <summary>
        /// ルール説明のお知らせID
        /// </summary>
        public int ruleId;

        public Ranking()
        {
        }

        public int RecordKey => this.id;
    }
}
