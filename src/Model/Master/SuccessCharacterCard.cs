/*
 * Serializable master record that ties a characterId to a deployCategory and a planningCardId;
 * unlike most rows here it declares no constructor and relies on the implicit one.
 */
using System;

using Minerel.SuccessCardGame;

namespace Minerel.Model.Master
{
    [Serializable]
    public class SuccessCharacterCard : IMasterRecordKey
    {
        public int id;

        /// <summary>
        /// キャラクターID
        /// </summary>
        public int characterId;
        
        /// <summary>
        /// デッキに入れている人数
        /// </summary>
        public int deployCategory;

        /// <summary>
        /// 参加パーソナルカードID
        /// </summary>
        public int planningCardId;

        public int RecordKey => this.id;

    }
}
