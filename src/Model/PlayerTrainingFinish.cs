/*
 * Data shapes for the result of finishing training, wrapped in a PlayerModel: per-character
 * experience and skill points, plus the episode rewards.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerTrainingFinish : PlayerModel
	{
		public PlayerTrainingFinish()
		{
		}
		
		public TrainingScore training { get; set; }
	}
	
	// 特訓終了時のクライアントへ返されるレスポンス.
    public class TrainingScore
    {
        public TrainingScore()
        {
        }

        public List<CharacterScore> characterScores { get; set; }// 各々のキャラクターのレスポンス.
        public List<Gift> episodeRewards { get; set; }// エピソードの報酬.
    }

    // 特訓終了時のクライアントへ返されるキャラクターのレスポンス.
    public class CharacterScore
    {
        public CharacterScore()
        {
        }

        public int id { get; set; }// キャラクターId
        public int exp { get; set; }// 経験値

        /// <summary>
        /// Skill point counts for this character, in the same small, medium and large SkillPoints
        /// shape the User holds.
        /// </summary>
        public SkillPoints skillPoints { get; set; }
    }

}
