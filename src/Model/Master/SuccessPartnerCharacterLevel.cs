using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの相棒キャラクターレベルマスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPartnerCharacterLevel : IMasterRecordKey
    {
        /// <summary>
        /// One level of a partner character, which the comment limits to 1 or 2.
        /// </summary>
        public int id;
        /// <summary>
        /// サクセスの相棒キャラクターID
        /// </summary>
        public int partnerCharacterId;
        
        /// <summary>
        /// レベル（１もしくは２）
        /// </summary>
        public int level;
        
        /// <summary>
        /// 親密度の必要量
        /// </summary>
        public int requireIntimacy;
        
        /// <summary>
        /// 特訓ターンの上昇量
        /// </summary>
        public int specialTurnCount;
        
        /// <summary>
        /// ターゲットパワー関係のポイント一次上昇量
        /// </summary>
        public int targetPointPower;
        
        /// <summary>
        /// ターゲットテクニック関係のポイント一次上昇量
        /// </summary>
        public int targetPointTechnique;
        
        /// <summary>
        /// ターゲットスピード関係のポイント一次上昇量
        /// </summary>
        public int targetPointSpeed;
        
        /// <summary>
        /// 試合に勝った際に再生するエピソードID
        /// </summary>
        public int winEpisodeId;
        
        /// <summary>
        /// レベルアップ時に表示される画像ID
        /// </summary>
        public int imageId;
        
        /// <summary>
        /// タイトル（レベルアップアピールタイトル）
        /// </summary>
        public string title;
        
        /// <summary>
        /// 説明（レベルアップアピール時に表示される説明文）
        /// </summary>
        public string description;
        
        /// <summary>
        /// Keyed by id. Each partnerCharacterId and level pair is expected to be a separate row.
        /// </summary>
        public int RecordKey => this.id;
    }
}
