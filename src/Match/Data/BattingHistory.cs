/*
 * Collects one member's at-bats by serial number and totals at-bats, hits and runs batted in,
 * optionally only for at-bats before a given serial number.
 */
namespace Minerel.Match.Data {
  using System;
  using System.Collections.Generic;

  [Serializable]
  public class BattingHistory {

    public class Result {
      // 打数（四死球と犠牲フライは数えない）
      public int numOfAtBat;
      // ヒット数
      public int numOfHits;
      // 打点
      public int rbi;
    }

    /// <summary>
    /// Keyed by at-bat serial number, like PitchingHistory.
    /// </summary>
    public Dictionary<int, AtBat> history = new Dictionary<int, AtBat>();

    public Result GetResult() {
      // int.MaxValue as the limit includes every recorded at-bat.
      return GetResult(int.MaxValue);
    }

    public Result GetResult(int serialNumber) {
      var result = new Result();

      foreach(var h in history) {

        // 指定した打数より後なら何もしない
        if(h.Key >= serialNumber){
          continue;
        }

        if(!h.Value.IsWalk && !h.Value.IsSacrificeFly) {
          result.numOfAtBat++;
        }
        result.numOfHits += Convert.ToInt32(h.Value.IsHit);
        result.rbi += h.Value.Point;
      }

      return result;
    }
  }

}
