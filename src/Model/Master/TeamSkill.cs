



namespace Minerel.Model.Master
{
    /// <summary>
    /// チームスキルのマスタモデル
    /// </summary>
    [System.Serializable]
    public class TeamSkill : IMasterRecordKey
    {
        /// <summary>
        /// チームスキルID
        /// </summary>
        public int id;

        /// <summary>
        /// チームスキルのタイトル
        /// </summary>
        public string title;

        /// <summary>
        /// チームスキル説明
        /// </summary>
        public string description;

        /// <summary>
        /// チームスキルカテゴライズ番号
        /// nullの場合はチームスキルIDと同じものを使用する
        /// 持つものはないので基本的にチームスキルIDが使用される
        /// </summary>
        public int categoryId;

        /// <summary>
        /// チームスキルカテゴライズ種類
        /// "team_skill"もしくは"skill_grade"
        /// nullの場合はチームスキルIDと同じものを使用する
        /// 持つものはないので基本的にチームスキルIDが使用される
        /// </summary>
        public string categoryType;

        /// <summary>
        /// チームスキル効果のトリガー
        /// 1:先発投手の選択
        /// 2:先発打者の選択
        /// 3:リリーフ投手の選択
        /// 4:打撃オーダー
        /// 5:試合中の選手交代
        /// チームスキルの発動フェーズを示す情報なので、下記の使用フェーズと照らし合わせて使用して下さい
        /// </summary>
        public int effectTrigger;

        /// <summary>
        /// Parameterless constructor for deserialization. An int categoryId cannot be null, so a
        /// missing value deserializes to 0.
        /// </summary>
        public TeamSkill()
        {
        }

        /// <summary>
        /// マスタ・リポジトリが使用するIDを取得する
        /// </summary>
        public int RecordKey => this.id;
    }
}
