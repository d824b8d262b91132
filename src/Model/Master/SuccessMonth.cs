using System;
using Minerel.Manager;
using UnityEngine;

namespace Minerel.Model.Master
{
    /// <summary>
    /// サクセスの月マスタモデル
    /// </summary>
    [Serializable]
    public class SuccessMonth : IMasterRecordKey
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
        /// 月
        /// </summary>
        public int month;
        
        /// <summary>
        /// ターン数
        /// </summary>
        public int turn;

        /// <summary>
        /// Keyed by id. SuccessSection.Months fetches these records by sectionId.
        /// </summary>
        public int RecordKey => this.id;
    }
}
