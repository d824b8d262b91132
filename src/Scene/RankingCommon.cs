/*
 * Shared ranking helpers: a per-ranking status kept in PlayerPrefs, a hyphen placeholder for
 * unranked values, and English ordinal suffixes. The status is stored under a key built from the
 * ranking id. Id 0 is never written and always reads as NoEntry.
 */
using UnityEngine;
using Minerel.Model;

namespace Minerel.Scene
{
	public class RankingCommon {

		public enum RankingStatusType : int
		{
			/// <summary>
			/// 未エントリー
			/// </summary>
			NoEntry = 0,

			/// <summary>
			/// エントリー中
			/// </summary>
			Entry = 1,

			/// <summary>
			/// ゲーム遷移中
			/// </summary>
			Transited = 2,

			/// <summary>
			/// 結果確認済み
			/// </summary>
			ResultVerified = 3
		}

		/// <summary>
		/// 引数のvalue, rankをもとに文字列を返却
		/// </summary>
		/// <returns>引数のrankが1以上ならvalueをそのまま文字列返却<br />rankが0以下なら文字"- "を返却</returns>
		/// <param name="value">表示したい実数値</param>
		/// <param name="rank">順位情報</param>
		public static string GetStringOfValueOrConvertHyphen(int value, int rank)
		{
			if (rank <= 0)
			{
				return "- ";
			}

			return value.ToString();
		}

		/// <summary>
		/// Full keys append the id, so ranking 42 is stored under "RankingStatus42".
		/// </summary>
		private const string RankingStatusKey = "RankingStatus";

		public static void SetRankingStatus(uint rankingId, RankingStatusType type)
		{
			if (rankingId == 0)
			{
				return;
			}
			// Stores the enum member name rather than its number, and GetRankingStatus parses that
			// name back.
			PlayerPrefs.SetString(RankingStatusKey + rankingId.ToString(), System.Enum.GetName(typeof(RankingStatusType), type));
		}

		public static RankingStatusType GetRankingStatus(uint rankingId)
		{
			if (rankingId == 0)
			{
				return RankingStatusType.NoEntry;
			}

			string status = PlayerPrefs.GetString(RankingStatusKey + rankingId.ToString()
				, System.Enum.GetName(typeof(RankingStatusType), RankingStatusType.NoEntry));
			// A missing key falls back to the NoEntry name; a stored string that is not a member
			// name makes Enum.Parse throw.
			return (RankingStatusType)System.Enum.Parse(typeof(RankingStatusType), status);
		}

		/// <summary>
		/// エントリー中に設定する
		/// </summary>
		public static void SetRankingStatusEntry(uint rankingId)
		{
			if (rankingId == 0)
			{
				return;
			}

			// Only a NoEntry status is promoted, so a later status such as Transited or
			// ResultVerified is never set back to Entry.
			if (GetRankingStatus(rankingId) == RankingStatusType.NoEntry)
			{
				SetRankingStatus(rankingId, RankingStatusType.Entry);
	        }
	    }
        
        /// <summary>
        /// The tens digit decides first, so 11, 12 and 113 all get "th", while 22 gets "nd" and 103
        /// gets "rd"; negative numbers give negative remainders and fall through to "th".
        /// </summary>
        public static string Ordinal(int number)
        {
            string suff = string.Empty;
            int ones = number % 10;
            int tens = number / 10 % 10;
            if (tens == 1) {
                suff = "th";
            } else {
	            switch (ones) {
		            case 1:
			            suff = "st";
			            break;
							
		            case 2:
			            suff = "nd";
			            break;
							
		            case 3:
			            suff = "rd";
			            break;
							
		            default :
			            suff = "th";
			            break;
	            }
            }
            return string.Format("{0}{1}",number,suff);
        }
	}
}
