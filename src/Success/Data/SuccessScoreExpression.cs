/*
 * Keeps a running game score: bonds evidence and treasure boxes are added as they arrive, while
 * the card score is rebuilt from the live ITotalScore each time GameScore is read.
 */
using Minerel.SuccessCardGame;

namespace Minerel.Success.Data
{
	public class SuccessScoreExpression
	{
        private readonly ITotalScore _cardScore;
		private SuccessScore _gameScore;
		public SuccessScoreExpression(ITotalScore cardLogicScore)
		{
		    _cardScore = cardLogicScore;
		    _gameScore = new SuccessScore(SuccessCardScore.Zero, SuccessBondsEvidence.Zero, SuccessTreasureBox.Zero);
		}
		public SuccessScore GameScore
		{
			get
			{
				// Refreshed on every read so the result reflects the card logic at that moment;
				// being a struct, the score is returned as a copy.
				_gameScore.CardScore = new SuccessCardScore( _cardScore );
				return _gameScore;
			}
		}

        public void AddBondsEvidence(SuccessBondsEvidence bondsEvidence)
        {
            _gameScore.BondsEvidence += bondsEvidence;
        }
        
        public void AddTreasureBox(SuccessTreasureBox treasureBox)
        {
			_gameScore.TreasureBox += treasureBox;
        }
	}
}
