using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセス企画カードのマスタモデル
    /// </summary>
    [Serializable]
    public class SuccessPlanningCard : IMasterRecordKey
    {
        /// <summary>
        /// The record id. SuccessPlanningCardCondition and SuccessPlanningCardEffect refer to it
        /// through planningCardId.
        /// </summary>
        public int id;
        
        /// <summary>
        /// カードのタイトル
        /// </summary>
        public string title;
        
        /// <summary>
        /// カードの説明
        /// </summary>
        public string description;
        
        /// <summary>
        /// ゲーム中使用しない
        /// </summary>
        public int cardGroup;
        
        /// <summary>
        /// カードのレア度
        /// </summary>
        public int rarity;
        
        /// <summary>
        /// on:カードの使用制限（n日に1回使用できる）
        /// </summary>
        public int lifetime;
        
        /// <summary>
        /// カードの画像マスタID
        /// </summary>
        public int imageId;

        /// <summary>
        /// 企画カード効果「ポイントを獲得する」のパワー上昇量
        /// </summary>
        public int pricePointPower;

        /// <summary>
        /// 企画カード効果「ポイントを獲得する」のテクニック上昇量
        /// </summary>
        public int pricePointTechnique;
       
        /// <summary>
        /// 企画カード効果「ポイントを獲得する」のスピード上昇量
        /// </summary>
        public int pricePointSpeed;

        /// <summary>
        /// Keyed by id. The pricePoint fields hold the power, technique and speed gains for the
        /// get-points effect.
        /// </summary>
        public int RecordKey => this.id;
    }
}
