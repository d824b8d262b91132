using System;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Order-based condition. actAs and order1 to order9 use batting positions 1 to 9.
    /// </summary>
    [Serializable]
    public class TeamSkillOrderCondition : IMasterRecordKey
    {
        
        /// <summary>
        /// The record id. conditionId links this row to TeamSkillCondition.id.
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキル発動条件テーブルのリレーション
        /// </summary>
        public int conditionId;

        /// <summary>
        /// チームスキルの対象のアバターポジション(オーダー)
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int actAs;

        /// <summary>
        /// 対象のパーソナル1人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order1;
        /// <summary>
        /// 対象のパーソナル2人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order2;
        /// <summary>
        /// 対象のパーソナル3人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order3;
        /// <summary>
        /// 対象のパーソナル4人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order4;
        /// <summary>
        /// 対象のパーソナル5人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order5;
        /// <summary>
        /// 対象のパーソナル6人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order6;
        /// <summary>
        /// 対象のパーソナル7人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order7;
        /// <summary>
        /// 対象のパーソナル8人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order8;
        /// <summary>
        /// 対象のパーソナル9人が入る位置のオーダー
        /// 1:バッター1番、2:バッター2番、3:バッター3番、4:バッター4番、5:バッター5番、6:バッター6番、7:バッター7番、8:バッター8番、9:バッター9番
        /// </summary>
        public int order9;

        /// <summary>
        /// Parameterless constructor for deserialization. An unset order field deserializes to 0,
        /// which is outside the 1 to 9 range.
        /// </summary>
        public TeamSkillOrderCondition()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}
