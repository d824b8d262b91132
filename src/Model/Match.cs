using System.Collections.Generic;


namespace Minerel.Model
{
    /// <summary>
    /// 試合情報
    /// </summary>
    public class Match
    {
        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public User user;

        /// <summary>
        /// 試合実行結果
        /// </summary>
        public MatchContent match;
    }

    /// <summary>
    /// 試合実行結果
    /// </summary>
    public class MatchContent
    {
        /// <summary>
        /// 各イニング毎のスコア
        /// </summary>
        public MatchInningScore inningScores;

        /// <summary>
        /// 勝利条件を満たしたか？
        /// </summary>
        public bool isClearWinCondition;

        /// <summary>
        /// イニング
        /// </summary>
        public List<MatchInning> innings;

        /// <summary>
        /// 試合結果
        /// </summary>
        public MatchResult result;
    }

    /// <summary>
    /// イニングスコア
    /// </summary>
    public class MatchInningScore
    {
        /// <summary>
        /// 表
        /// </summary>
        public List<int> top;

        /// <summary>
        /// 裏
        /// </summary>
        public List<int> bottom;
    }

    /// <summary>
    /// イニング
    /// </summary>
    public class MatchInning
    {
        /// <summary>
        /// 表
        /// </summary>
        public List<MatchAtBat> top;

        /// <summary>
        /// 裏
        /// </summary>
        public List<MatchAtBat> bottom;
    }

    /// <summary>
    /// 打席
    /// </summary>
    public class MatchAtBat
    {
        /// <summary>
        /// ピッチャーID
        /// </summary>
        public ulong pitcherId;

        /// <summary>
        /// バッターのID
        /// </summary>
        public ulong hitterId;

        /// <summary>
        /// ピッチャー側の発動スキルID
        /// </summary>
        public List<int> pitcherSkillIds;

        /// <summary>
        /// 球速
        /// </summary>
        public float ballSpeed;

        /// <summary>
        /// 変化球ID
        /// </summary>
        public int breakingBallId;

        /// <summary>
        /// ヒッター側の発動スキルID
        /// </summary>
        public List<int> hitterSkillIds;

        /// <summary>
        /// 試合結果の詳細ID
        /// </summary>
        public int result;

        /// <summary>
        /// 終了ゲーム状況
        /// </summary>
        public MatchGameSituation afterGameSituation;
    }

    /// <summary>
    /// ゲーム状況
    /// </summary>
    public class MatchGameSituation
    {
        /// <summary>
        /// アウト数
        /// </summary>
        public int outCount;

        /// <summary>
        /// 攻撃側のスコア
        /// </summary>
        public int offenceScore;

        /// <summary>
        /// 守備側のスコア
        /// </summary>
        public int defenseScore;

        /// <summary>
        /// 走者
        /// </summary>
        public ulong[] baseSituation = new ulong[3];
    }

    /// <summary>
    /// 試合結果
    /// </summary>
    public class MatchResult
    {
        /// <summary>
        /// 獲得闘志
        /// </summary>
        public int gainYell;

        /// <summary>
        /// 闘志の内訳
        /// </summary>
        public List<MatchYellDetail> gainYellDetails;

        /// <summary>
        /// 対戦チームとのグレード差から闘志へのボーナス量
        /// </summary>
        public int enemyGradeBonus;

        /// <summary>
        /// キャラクター経験値
        /// </summary>
        public int gainCharacterExp;

        /// <summary>
        /// 部費
        /// </summary>
        public int gainClubBudget;
        /// <summary>
        /// ドロップアイテム
        /// </summary>
        public List<MatchReward> dropRewards;

        /// <summary>
        /// 闘志ボーナスアイテム
        /// </summary>
        public List<MatchReward> yellRewards;

        /// <summary>
        /// 初回撃破アイテム
        /// </summary>
        public List<MatchReward> firstWinRewards;

        /// <summary>
        /// 解放されたエピソード
        /// </summary>
        public List<uint> releaseEpisodeIds;
    }

    /// <summary>
    /// 獲得アイテム
    /// </summary>
    public class MatchReward
    {
        /// <summary>
        /// 獲得するアイテムの種類
        /// </summary>
        public string giftableType;

        /// <summary>
        /// 獲得できるマスタ ID
        /// </summary>
        public int giftableId;

        /// <summary>
        /// 獲得する数量
        /// </summary>
        public int quantity;
    }

    /// <summary>
    /// 闘志獲得の内訳
    /// </summary>
    public class MatchYellDetail
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;

        /// <summary>
        /// 対象の対戦チーム数
        /// </summary>
        public int count;
    }
}
