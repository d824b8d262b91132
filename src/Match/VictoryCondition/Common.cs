/*
 * Maps a match's win-condition master record and required clear streak to a victory-condition
 * Type, decides whether that Type gets a condition panel, and packs the match arguments into a
 * Data object for the state views. GetType looks up the MatchWinCondition master by ID and falls
 * back to streak-based types when no record exists. IsShow and GetData then branch on the
 * resulting Type. GetData reads the same master table again to copy the condition target, so that
 * table must be loaded before GetData is called for score-based types.
 */
using System;
using UnityEngine;

using Type = Minerel.Match.VictoryCondition.Common.Type;

namespace Minerel.Match.VictoryCondition
{
    /// <summary>
    /// 共通
    /// </summary>
    public class Common
    {
        #region #enum
        /// <summary>
        /// 種類
        /// </summary>
        public enum Type
        {
            // シナリオ（基本：成功＋勝ち数）
            OneWin,         // 1勝（TOP）

            //攻略リンク（成功＋勝ち数）
            WinningStreak,  // 連勝

            // 強化シナリオ（成功＋成功数＋成功判定回数）
            Yell,           // 成長ポイント（TOP）
            Loss,           // 失点（TOP）
            Gain,           // 得点（TOP）
            GainLoss,       // 得失点（TOP）

            /// <summary>
            /// None has the integer value 6, one past the end of the StateContentText key array, so
            /// a None state logs an error there instead of setting text. Inserting or reordering
            /// members shifts the keys StateContentText picks, because it indexes by this integer
            /// value.
            /// </summary>
            None,           // 勝利条件なし
        }
        /// <summary>
        /// Mirrors the integer conditionType column of the MatchWinCondition master. GetType casts
        /// that column straight to this enum, so a value outside 0 to 3 matches no case and leaves
        /// the result at OneWin.
        /// </summary>
        private enum MatchWinConditionId
        {
            yell = 0,	//成長ポイント合計値（込み）
            loss = 1,	//失点（裏）
            gain = 2,	//得点（表）
            gainloss = 3, //得失点（得点ー失点）
        }
        #endregion

        #region #field
        /// <summary>
        /// Streak threshold: when a match has no condition record, a required clear streak of 2 or
        /// more makes it WinningStreak, and 0 or 1 keeps it OneWin.
        /// </summary>
        private const int winningStreak = 2;
        #endregion


        #region #method
        /// <summary>
        /// 種類 - 取得
        /// </summary>
        /// <param name="matchWinConditionId">試合で勝利の条件ID</param>
        /// <returns>種類</returns>
        public static Type GetType( int matchWinConditionId , int requireConditionClearStreak)
        {
            // Default result, kept when the master record exists but its conditionType matches
            // none of the cases below.
            Type type = Type.OneWin;

            Minerel.Model.Master.MatchWinCondition data = Minerel.Manager.Master.MatchWinCondition.Get( matchWinConditionId );
            // No condition record for this ID means the match is judged by wins alone, so only the
            // streak requirement decides the type. Example: requireConditionClearStreak 1 gives
            // OneWin, and 3 gives WinningStreak.
            if( data == null )
            {
                if (requireConditionClearStreak < winningStreak)
                {
                    type = Type.OneWin;
                }
                else
                {
                    type = Type.WinningStreak;
                }
            }
            else
            {
                // Score-based conditions map one to one onto Type; for example conditionType 3
                // becomes GainLoss whatever the streak requirement is.
                MatchWinConditionId conditionType = (Common.MatchWinConditionId)data.conditionType;
                switch (conditionType)
                {
                    case MatchWinConditionId.yell:
                        if (requireConditionClearStreak < winningStreak)
                        {
                            type = Type.Yell;
                        }
                        else
                        {
                            type = Type.Yell;
                        }
                        break;
                    case MatchWinConditionId.loss:
                        if (requireConditionClearStreak < winningStreak)
                        {
                            type = Type.Loss;
                        }
                        else
                        {
                            type = Type.Loss;
                        }
                        break;
                    case MatchWinConditionId.gain:
                        if (requireConditionClearStreak < winningStreak)
                        {
                            type = Type.Gain;
                        }
                        else
                        {
                            type = Type.Gain;
                        }
                        break;
                    case MatchWinConditionId.gainloss:
                        if (requireConditionClearStreak < winningStreak)
                        {
                            type = Type.GainLoss;
                        }
                        else
                        {
                            type = Type.GainLoss;
                        }
                        break;
                }
            }

            return type;
        }

        /// <summary>
        /// 表示するかどうかを判別
        /// ※処理をとってからでないとどっちかがわからないので非表示にするかどうかをここでわたす。
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>true：表示、false：非表示</returns>
        public static bool IsShow( Type type )
        {
            // Starts hidden, so OneWin, the single-win case, returns false without entering the
            // switch.
            bool ret = false;
            if( type != Type.OneWin )
            {
                ret = true;
                switch( type )
                {
                    case Type.WinningStreak:
                        break;
                    case Type.Yell:
                    case Type.Loss:
                    case Type.Gain:
                    case Type.GainLoss:
                        break;
                    // Reached for None or any value not declared in Type; the panel stays hidden
                    // and the value is logged.
                    default:
                        ret = false;
                        Debug.LogError( "type is wrong, type: " + type );
                        break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="arg">引数</param>
        /// <returns>データ</returns>
        public static Data GetData( GetDataArgument arg )
        {
            // Created before the checks so that every path, including the error path, returns a
            // non-null Data whose conditionState the constructor has already allocated.
            Data data = new Data();
            if( arg == null )
            {
                Debug.LogError( "arg is null" );
                return data;
            }
            // A single-win condition needs no panel data, so the caller gets the default object,
            // whose conditionType is left at its default value 0, which is OneWin.
            if( arg.type == Type.OneWin )
            {
                return data;
            }

            // 状態コンテンツ
            data.conditionState.winningStreakConditionCount = arg.requireConditionClearStreak;
            // Both streak counts are copied for every non-OneWin type, so the winning-streak view
            // has them even when the condition itself is score-based.
            data.conditionState.winningStreakCurrentCount = arg.currentWinStreak;
            switch( arg.type )
            {
                case Type.WinningStreak:
                    break;
                case Type.Yell:
                case Type.Loss:
                case Type.Gain:
                case Type.GainLoss:
                    // Guards against an unloaded master table; if the list is null or the ID has
                    // no record, conditionCount stays 0.
                    if( Minerel.Manager.Master.MatchWinCondition.ObjectList == null )
                    {
                        Debug.LogError( "Master.MatchWinCondition.ObjectList is null" );
                    }
                    else
                    {
                        Minerel.Model.Master.MatchWinCondition matchWinCondition = Minerel.Manager.Master.MatchWinCondition.Get( arg.matchWinConditionId );
                        if( matchWinCondition != null )
                        {
                            // value1 becomes the condition target that StateContentText formats
                            // into its text for Yell and GainLoss.
                            data.conditionState.conditionCount = matchWinCondition.value1;
                        }
                    }
                    break;
                default:
                    Debug.LogError( "type is wrong, type: " + arg.type );
                    break;
            }

            // The remaining fields are copied even after the type error above, so an unknown type
            // still yields a filled-in Data.
            data.conditionType = arg.type;
            // schoolSuffix is used as an index into the shared suffix array and must be within its
            // bounds, or the indexer throws. The team name is the school name with that suffix
            // appended.
            data.teamName = arg.schoolName + Minerel.Manager.SharedConstants.I.schoolSuffixes[ arg.schoolSuffix ];
            data.characterId = arg.characterId;
            data.description = arg.winConditionHint;
            data.reconnaissanceReport = arg.userHint;
            data.isPromotionMatch = arg.isPromotionOccurring;

            return data;
        }
        #endregion


        #region inner classes

        /// <summary>
        /// データ取得引数 クラス
        /// </summary>
        public class GetDataArgument
        {
            public Type     type;                           // 種類
            public int      matchWinConditionId;        // 試合で勝利の条件ID
            public int      requireConditionClearStreak;    // 条件達成で必要な連勝数
            public int      currentWinStreak;               // 現在の連勝数

            public string   schoolName;         // 学校名
            public int      schoolSuffix;       // 学校名の接尾辞

            public int      characterId;        // 選手ID

            public string   winConditionHint;   // 勝利判定のヒントのテキスト
            public string   userHint;           // 勝利判定ヒントに対するユーザーの考察
            public bool     isPromotionOccurring;// 昇格発生フラグ
        }
        #endregion
    }
}
