/*
 * Player account models. PlayerUser wraps a User, whose serialized fields carry currencies,
 * training counts and club details, and whose other members derive display text and live values
 * from them. Training counts recover over time: CurrentAct and RemainingTime combine act, actMax
 * and actUpdatedAt with the client clock and a shared recovery period. SkillPoints holds the three
 * sizes of skill point counts.
 */
using System;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Minerel.Model
{
	public class PlayerUser : PlayerModel
	{
		public PlayerUser()
		{
		}
		
		public User user { get; set; }
    }

    public class User
    {
        public User()
        {
        }

        public ulong id { get; set; }
        public string fullName { get; set; } // 自分の名前
        public string schoolName { get; set; } // クラブ名.
        public int schoolSuffix { get; set; } // クラブの接尾辞のインデックス
        public int localId { get; set; } // 出身地マスタID
        public int act { get; set; } // 現在の特訓可能回数
        public int actMax { get; set; } // 最大特訓可能回数
        public long actUpdatedAt { get; set; } // 特訓可能回数の更新日時
        public int freeStar { get; set; } // 無料星の数.
        public int purchasedStar { get; set; } // 課金星の数.
        public int starPiece { get; set; } // 星の欠片の数.
        public ulong pocketMoney { get; set; } // 小遣い
        public ulong clubBudget { get; set; } // 部費
        public int youthRank { get; set; } // ユースリーグ順位.
        public int yell { get; set; } // 声援の数.
        public int loginBonusReceivedAt { get; set; } // ログインボーナスの要素.
        public int loginDaysCount { get; set; } // 今月何日ログインしたか.
        public int characterCapacity { get; set; } // キャラクターの最大容量.
        public int monthlyBilling { get; set; } // 今月の課金額.
        public SkillPoints skillPoints;

        /// <summary>
        /// Sum of free and purchased stars; JsonIgnore keeps this derived value out of the JSON.
        /// </summary>
        [JsonIgnore]
        public int Star { get { return freeStar + purchasedStar; } }

        public const ulong moneyDisplayUpperLimit = 99999999;
        public const int starDisplayUpperLimit = 999999;
        public const int itemDisplayUpperLimit = 999;

        /// <summary>
        /// Counts above the cap show as the cap plus a plus sign, so 1000000 stars read 999999+.
        /// </summary>
        public string StarText
        {
            get { return this.Star > starDisplayUpperLimit ? (starDisplayUpperLimit.ToString() + "+") : this.Star.ToString(); }
        }
        public string FreeStarText
        {
            get { return freeStar > starDisplayUpperLimit ? (starDisplayUpperLimit.ToString() + "+") : freeStar.ToString(); }
        }
        public string PurchasedStarText
        {
            get { return purchasedStar > starDisplayUpperLimit ? (starDisplayUpperLimit.ToString() + "+") : purchasedStar.ToString(); }
        }

        public string ClubBudget
        {
            // Money is capped the same way: a budget of 100000000 reads 99999999+.
            get { return clubBudget <= moneyDisplayUpperLimit ? this.clubBudget.ToString() : moneyDisplayUpperLimit + "+"; }
        }
        public string PocketMoney
        {
            get { return pocketMoney <= moneyDisplayUpperLimit ? this.pocketMoney.ToString() : moneyDisplayUpperLimit + "+"; }
        }

        /// <summary>
        /// 特訓回数の最終更新日時.
        /// </summary>
        public DateTime ActUpdateTime
        {
            get { return TimeUtil.FromUnixTime(this.actUpdatedAt); }
        }

        /// <summary>
        /// 現在の特訓回数.
        /// </summary>
        public int CurrentAct
        {
            get
            {
                var passTimeSec = TimeManager.ClientTimeStamp - this.actUpdatedAt;
                var recoveredAct = passTimeSec / SharedConstants.I.client.actRecoverTime;
                // Adds one act per whole recovery period since the last update, clamped to
                // 0..actMax; an act already at or over actMax is returned as is. With a 300-second
                // period, 650 seconds elapsed, act 3 and actMax 5, 650/300 truncates to 2, so the
                // result is 5.
                return this.act >= this.actMax ? this.act : Mathf.Clamp(this.act + (int)recoveredAct, 0, this.actMax);
            }
        }

        /// <summary>
        /// 特訓回数が次に回復するまでの時間.
        /// </summary>
        public TimeSpan RemainingTime
        {
            get
            {
                if (this.CurrentAct >= this.actMax)
                    return TimeSpan.Zero;

                var actRecoverTime = SharedConstants.I.client.actRecoverTime;
                var deltaSec = TimeManager.ClientTimeStamp - this.actUpdatedAt;
                var deltaSecInCycle = deltaSec % actRecoverTime;
                // Time left in the current recovery period: with a 300-second period and 650
                // seconds elapsed, 650 % 300 = 50, so 250 seconds remain. Zero once CurrentAct has
                // reached actMax.
                return TimeSpan.FromSeconds(actRecoverTime - deltaSecInCycle);
            }
        }
        public string SchoolSuffixString
        {
            // schoolSuffix indexes the shared suffix table, and FullSchoolName appends the chosen
            // suffix to schoolName.
            get { return SharedConstants.I.schoolSuffixes[this.schoolSuffix]; }
        }
        public string FullSchoolName
        {
            get { return this.schoolName + this.SchoolSuffixString; }
        }
        public Minerel.Model.Master.Local Local
        {
            get { return Minerel.Manager.Master.Local.Get(this.localId); }
        }

        /// <summary>
        /// 浅いコピーを返す.
        /// </summary>
        public User Copy()
        {
            // MemberwiseClone is shallow, so the copy shares the same skillPoints object with this
            // user.
            return (User)this.MemberwiseClone();
        }

        public bool CanPlayCinderellaStory()
        {
            // True once youthRank reaches the shared limit; the comparison is greater-or-equal.
            return youthRank >= SharedConstants.I.success.youthRankLimit;
        }
    }

    public class SkillPoints
    {
        public int small { get; set; }
        public int medium { get; set; }
        public int large { get; set; }
    }

}
