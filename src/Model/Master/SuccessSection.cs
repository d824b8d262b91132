using System;
using System.Collections.Generic;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの節マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessSection : IMasterRecordKey
    {       
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        
        /// <summary>
        /// サクセスID
        /// </summary>
        public int storyId;
        
        /// <summary>
        /// 配置番号
        /// </summary>
        public int sectionNumber;
        
        /// <summary>
        /// 名前
        /// </summary>
        public string title;
        
        /// <summary>
        /// 前編エピソードID
        /// </summary>
        public int prologueEpisodeId;
        
        /// <summary>
        /// 後編エピソードID
        /// </summary>
        public int epilogueEpisodeId;

        /// <summary>
        /// Keyed by id. The properties below query the master manager on every access, and
        /// FirstMonthsId indexes Months[0], so a section with no months throws.
        /// </summary>
        public int RecordKey => this.id;

        /// <summary>
        /// 節中含まれる月のリスト
        /// </summary>
        public List<SuccessMonth> Months => Minerel.Manager.Master.SuccessMonth.GetBySectionId(id);

        /// <summary>
        /// 最初の月ID
        /// </summary>
        public int FirstMonthsId => Months[0].id;

        /// <summary>
        /// 試合
        /// </summary>
        public SuccessMatch Match => Minerel.Manager.Master.SuccessMatch.GetBySectionId(id);
    }
}
