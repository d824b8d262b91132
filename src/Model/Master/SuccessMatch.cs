using System;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの試合マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessMatch : IMasterRecordKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// サクセスの節ID
        /// </summary>
        public int sectionId;
        
        /// <summary>
        /// 試合タイトル
        /// </summary>
        public string title;
        
        /// <summary>
        /// ゲームオーバーにするか
        /// </summary>
        public bool forceGameorver;
        
        /// <summary>
        /// 試合ID
        /// </summary>
        public int matchId;
        
        /// <summary>
        /// 試合前エピソードID
        /// </summary>
        public int beforeEpisodeId;
        
        /// <summary>
        /// 試合後エピソードID(試合に勝ったときのみ参照)
        /// </summary>
        public int afterWinEpisodeId;
        
        /// <summary>
        /// アフターエピソードID(試合に負けたときのみ参照)
        /// </summary>
        public int afterLoseEpisodeId;
        
        /// <summary>
        /// 試合結果に応じた特別親密度ポイントの上昇グループ番号
        /// </summary>
        public int bonusGroup;

        /// <summary>
        /// Keyed by id. SuccessSection.Match looks this record up by sectionId.
        /// </summary>
        public int RecordKey => this.id;
    }
}
