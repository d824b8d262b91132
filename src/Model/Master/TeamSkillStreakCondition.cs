/*
 * Serializable row keyed by id that attaches one inARow streak length to the team skill condition
 * given by conditionId; it stores no other parameter.
 */
using System;

namespace Minerel.Model.Master
{

    [Serializable]
    public class TeamSkillStreakCondition : IMasterRecordKey
    {
        
        public int id;

        /// <summary>
        /// チームスキル発動条件テーブルのリレーション
        /// </summary>
        public int conditionId;
        
        /// <summary>
        /// チームスキル発動条件の対象連続数
        /// </summary>
        public int inARow;

        public TeamSkillStreakCondition()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}
