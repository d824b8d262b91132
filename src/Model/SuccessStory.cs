using System;

namespace Minerel.Model
{
    using Enum;
    using Manager;

    public class SuccessStory
    {
        /// <summary>
        /// ストーリーID
        /// </summary>
        public int storyId;

        /// <summary>
        /// 解放に必須のストーリーID
        /// </summary>
        public int requireStoryId;

        /// <summary>
        /// ストーリー一覧の優先度
        /// </summary>
        public int priority;

        /// <summary>
        /// タイトル
        /// </summary>
        public string title;

        /// <summary>
        /// イメージID
        /// </summary>
        public int imageId;

        /// <summary>
        /// 内容
        /// </summary>
        public string summary;

        /// <summary>
        /// 開催開始時間 （unixtime）
        /// </summary>
        public long startAt;
        /// <summary>
        /// 開催終了時間 （unixtime）
        /// </summary>
        public long endAt;

        /// <summary>
        /// 1日の周回最大数 イベントごとにこの数は異なる。
        /// </summary>
        public int maxCompleteCount;

        /// <summary>
        /// 消費ACT
        /// </summary>
        public int requireAct;

        /// <summary>
        /// ストーリー進行状態
        /// </summary>
        public int status;

        /// <summary>
        /// 先行公開か
        /// </summary>
        public bool preannounce;

        /// <summary>
        /// 解放済みか
        /// </summary>
        public bool unlocked;

        /// <summary>
        /// プレイした回数
        /// </summary>
        public int playCount;

        /// <summary>
        /// 有効回数
        /// </summary>
        public int completeCount;

        /// <summary>
        /// 周回終了回数（1日）
        /// </summary>
        public int finishCount;

        /// <summary>
        /// 最高得点ランク
        /// </summary>
        public int bestPointGrade;

        // 以下計算用プロパティ
        public DateTime StartAt { get { return TimeUtil.FromUnixTime(startAt); } }
        public DateTime EndAt { get { return TimeUtil.FromUnixTime(endAt); } }

        public StoryProgressStatus ProgressStatus { get { return (StoryProgressStatus)status; } }

        /// <summary>
        /// Open from StartAt inclusive until EndAt exclusive; outside that window it counts as
        /// expired.
        /// </summary>
        public bool Expired
        {
            get
            {
                var now = TimeManager.Now;
                return now < StartAt || now >= EndAt;
            }
        }

        /// <summary>
        /// A maxCompleteCount of 0 or less means no daily cap.
        /// </summary>
        public bool PlayOuted { get { return maxCompleteCount > 0 && this.finishCount >= maxCompleteCount; } }
        public bool Showable { get { return !Expired && !PlayOuted; } }
        /// <summary>
        /// Must be in period, under the cap, unlocked and not preannounced.
        /// </summary>
        public bool Playable { get { return Showable && unlocked && !preannounce; } }
    }
}
