/*
 * Runs one card-game session. SuccessCardLogic holds the deck, hand and turn state,
 * SuccessEventOracle supplies events and rewards, and SuccessScoreExpression totals bonds and
 * treasure boxes. StartGame must run first: it creates the score expression and command history
 * that scoring and saving depend on. Each play goes through UseHand, Buy or Match, which update
 * the logic, add any rewards, record a command and write the command and dealer histories back
 * into the shared SuccessCardGameData. Whether GetRecommendHandCombination finds any valid play
 * decides if the player may pass the turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Charageki.Data;
using Minerel.Model;
using Minerel.Model.Master;
using SuccessPlanningCard = Minerel.Model.SuccessPlanningCard;
using Minerel.Success.Data;
using Minerel.SuccessCardGame;

namespace Minerel.Manager
{
	public class SuccessCardManager : PersistentSingleton<SuccessCardManager>
	{
		private SuccessCardGameData _gameData;
		private SuccessCardLogic _cardLogic;
		private SuccessScoreExpression _scoreExpression;
		private SuccessEventOracle _eventOracle;
		private SuccessCardCommandHistory _commandHistory;

		public bool IsSpecialPracticeMode => _cardLogic.IsSpecialPracticeMode;
		public int StoryId => _cardLogic.StoryId;
		public int Month => _cardLogic.Month;
		public int Turn => _cardLogic.Turn;

		/// <summary>
		/// Sums the turns of the current month and every later month in the section, then subtracts
		/// Turn. Months of 3, 4 and 2 turns with the second month current and Turn 1 give 4 + 2 - 1
		/// = 5.
		/// </summary>
		public int RemainTurnThisSection =>
			_cardLogic.Section.Months.SkipWhile(month => month.id != _cardLogic.MounthId).Sum(month => month.turn) - Turn;
		public int Section => _cardLogic.Section.sectionNumber;
		public int TotalSectionNumber => Master.SuccessSection.GetByStoryId(StoryId).Count;
		public List<SuccessPlanningCard> Hand => _cardLogic.GetHand();
		public StoryResultStatus GameResult { get; private set; }
		public SuccessScore GameScore => _scoreExpression.GameScore;
		public bool IsSectionFinish => _cardLogic.IsSectionFinish;
		/// <summary>
		/// True only in the section's first month when that month equals the previous section's
		/// last month.
		/// </summary>
		public bool SameMonthWithPreviousSection => _cardLogic.Section.FirstMonthsId == _cardLogic.MounthId && _cardLogic.PreviousSectionLastMonth == Month;
		public bool MatchExitThisSection => _cardLogic.Section.Match != null;
		public bool AfterMatch { get; private set; }
		/// <summary>
		/// Adds the turns of the months before the current one to Turn. Months of 3 and 4 turns
		/// with the second month current and Turn 1 give 3 + 1 = 4.
		/// </summary>
		public int TurnInSection => Turn + _cardLogic.Section.Months.TakeWhile(month => month.id != _cardLogic.MounthId).Sum(month => month.turn);
		public bool Buyable => _cardLogic.Buyable;
		public ISuccessCardShop ShopLineup => _cardLogic.ShopLineup;
		public bool IsPossibleToPassThisTurn { get; private set; }
		public bool BuyableProductExsit => _cardLogic.BuyableProductExsit;
		public ISpecialPractice SuccessSpecialPracticePartner => _cardLogic.SuccessSpecialPracticePartner;
		public int DeckRemainCount => _cardLogic.DeckRemainCount;
		public int UsedCardCount => _cardLogic.UsedCardCount;

		/// <summary>
		/// Compares references, so an equal but separate data object does not match.
		/// </summary>
		public bool IsPlayingOf(SuccessCardGameData gameData) => ReferenceEquals(_gameData, gameData);

		public SuccessCardScore GetScore(int index)
		{
			var cards = new List<int>();
			cards.Add(index);
			return GetScore(cards);
		}

		/// <summary>
		/// Indices point into Hand, which is read again from the logic on each access. Each card's
		/// power, speed and technique are summed. The first card's first PointUp value then scales
		/// the total as a percentage: 20 gives ×1.2, and no PointUp gives 0, so ×1.0.
		/// </summary>
		public SuccessCardScore GetScore(List<int> cards)
		{
			if (cards.Count == 0)
			{
				return SuccessCardScore.Zero;
			}

			var ret = cards.Aggregate(SuccessCardScore.Zero, (current, card)
				=> current + new SuccessCardScore(Hand[card].GetPowerPoint(), Hand[card].GetSpeedPoint(), Hand[card].GetTechniquePoint()));

			var pointUpValue = Hand[cards[0]].PositiveEffects.Where(a => a.Effect == SuccessCardEffectEnum.PointUp).Select(a => a.value).FirstOrDefault();

			var pointUpFactor = (100 + pointUpValue) / 100f;

			ret *= pointUpFactor;

			return ret;
		}

		/// <summary>
		/// Only the first card's Conditions are checked, and they apply to the whole selection.
		/// With onlyCheckSelectable set, just BatchPlayGroup and BatchUpperCount are checked,
		/// because the greedy builder below needs only the checks a partial selection can already
		/// fail. An empty list or a repeated index returns false. An unknown condition throws.
		/// </summary>
		public bool HandCombinationConfirmation(List<int> cards, bool onlyCheckSelectable = false)
		{
			if (cards.Count == 0)
			{
				return false;
			}

			if (cards.Distinct().Count() < cards.Count)
			{
				return false;
			}

			foreach (var condition in Hand[cards[0]].Conditions)
			{
				switch (condition.Condition)
				{
					case SuccessCardConditionEnum.BatchLowerCount:
						// Count limits compare against value + 1 because the lead card counts too:
						// a value of 2 needs at least 3 cards.
						if (cards.Count < condition.value + 1 && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.BatchPlayGroup:
						// Skips the lead card, so only the added cards must be playable with its
						// group value.
						if (cards.Skip(1).Any(i => !Hand[i].CanBePlayWith(condition.value)))
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.BatchUpperCount:
						if (cards.Count > condition.value + 1)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.PartnerCountLowerLimit:
						if (GetPartnerNow().Count < condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.PartnerCountUpperLimit:
						if (GetPartnerNow().Count > condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.PartnerGroupExist:
						if (GetPartnerNow().All(p => p.CardGroup != condition.value) && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.DeckCountLowerLimit:
						if (_cardLogic.DeckRemainCount < condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.DeckCountUpperLimit:
						if (_cardLogic.DeckRemainCount > condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.RemainTurnLowerLimit:
						if (RemainTurnThisSection < condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					case SuccessCardConditionEnum.RemainTurnUpperLimit:
						if (RemainTurnThisSection > condition.value && !onlyCheckSelectable)
						{
							return false;
						}
						break;

					default:
						throw new ArgumentOutOfRangeException("不正の発動条件", new Exception("UnknowCondition"));
				}
			}

			return true;
		}

		public List<int> GetRecommendHandCombination()
		{
			// Operator precedence makes this BombCard, or else both a Discard effect below 2 and a
			// BatchPlayGroup condition of 200. Matching cards are turned into hand indices.
			var selectableStartList = Hand.Where(a => a.BombCard || a.PositiveEffects.Any(e => e.Effect == SuccessCardEffectEnum.Discard && e.value < 2) && a.Conditions.Any(c => c.Condition == SuccessCardConditionEnum.BatchPlayGroup && c.value == 200)).Select(a => Hand.IndexOf(a));

			foreach (var i in selectableStartList)
			{
				var combination = new List<int> { i };
				// Greedy build: each hand index is appended in order if the selection still passes
				// the partial check. The start index itself is rejected as a duplicate.
				for (int j = 0; j < Hand.Count; j++)
				{
					var selectable = new List<int>(combination) { j };
					if (HandCombinationConfirmation(selectable, true))
					{
						combination.Add(j);
					}
				}
				// The first start whose combination passes the full check is returned without
				// comparing scores.
				if (HandCombinationConfirmation(combination, false))
				{
					return combination;
				}
			}
			// Fallback: every hand index is tried as a start, and the best valid greedy
			// combination is kept. bestChoice starts empty with a zero score, so any valid
			// combination that scores above zero replaces it. An empty result means no valid play
			// exists.
			var bestChoice = new List<int>();
			for (int i = 0; i < Hand.Count; i++)
			{
				var combination = new List<int>() { i };

				for (int j = 0; j < Hand.Count; j++)
				{
					var selectable = new List<int>(combination) { j };

					if (HandCombinationConfirmation(selectable, true))
					{
						combination.Add(j);
					}
				}

				if (!HandCombinationConfirmation(combination))
				{
					continue;
				}

				if (GetScore(bestChoice) < GetScore(combination))
				{
					bestChoice = combination;
				}
				else if (GetScore(bestChoice).Equals(GetScore(combination)) && bestChoice.Count < combination.Count)
				{
					bestChoice = combination;
				}
			}
			return bestChoice;
		}

		/// <summary>
		/// The score expression and command history are created later, in StartGame.
		/// </summary>
		public override void Awake()
		{
			base.Awake();

			_cardLogic = new SuccessCardLogic();
			_eventOracle = new SuccessEventOracle();
		}

		/// <summary>
		/// If a session is already loaded, it is reset before gameData replaces it. The dealer
		/// history stored in gameData is passed to the logic. The score expression is built only
		/// after the logic has started, because it reads the logic's Score.
		/// </summary>
		public void StartGame(SuccessCardInitialData initialData, SuccessCardGameData gameData)
		{
			if (_gameData != null)
			{
				UnityEngine.Debug.Log("[SuccessCardManager]すでにカードゲーム開始しています。リセットします");
				Reset();
			}
			_gameData = gameData;
			_cardLogic.StartGame(initialData, gameData.DealerHistory);
			_scoreExpression = new SuccessScoreExpression(_cardLogic.Score);
			_eventOracle.SetEpisodeEncounter(initialData.EpisodeEncounters);

			_commandHistory = new SuccessCardCommandHistory();

			GameResult = StoryResultStatus.Unfinished;
			AfterMatch = false;
			EventRewardObtain();

			// Passing is allowed only when no valid combination exists.
			IsPossibleToPassThisTurn = !GetRecommendHandCombination().Any();

			// Runs last because it needs _gameData and _commandHistory, both set above.
			SaveHistory();
		}

		/// <summary>
		/// Goes ahead only while the result is Unfinished, the current section has finished and the
		/// whole game has not.
		/// </summary>
		public void StartSection()
		{
			if (GameResult != StoryResultStatus.Unfinished)
			{
				return;
			}

			if (!_cardLogic.IsSectionFinish || _cardLogic.IsGameFinish)
			{
				return;
			}

			_cardLogic.StartSection();
			EventRewardObtain();

			AfterMatch = false;
			IsPossibleToPassThisTurn = !GetRecommendHandCombination().Any();
		}

		public List<SuccessPlanningCard> ViewNextCard()
		{
			return _cardLogic.ViewNextCard();
		}

		public void UseHand(List<int> cards)
		{
			// When passing is allowed, any list, including an empty one, reaches the logic.
			if (!HandCombinationConfirmation(cards) && !IsPossibleToPassThisTurn)
			{
				throw new Exception("不正の手札の組み合わせ");
			}

			_cardLogic.UseHand(cards);
			_scoreExpression.AddBondsEvidence(_cardLogic.ReceiveBondsEvidence());

			var ClearedSpecailPractice = _cardLogic.GetClearedSpecialPractice();
			// Reads cleared special-practice values until one is 0, adding each as score.
			while (ClearedSpecailPractice != 0)
			{
				AddScore(new SuccessScore(ClearedSpecailPractice));
				ClearedSpecailPractice = _cardLogic.GetClearedSpecialPractice();
			}


			// The reward for the new turn is obtained only when the section goes on outside
			// special practice and without an extra turn.
			if (!_cardLogic.IsSectionFinish && !_cardLogic.IsSpecialPracticeMode && !_cardLogic.ExtraTurn)
			{
				EventRewardObtain();
			}

			_commandHistory.MarkCommandHistory(SuccessCardCommandHistory.CommandType.UseHand, cards.ToArray());

			// A section that ends in a match leaves the result to Match.
			if (_cardLogic.IsGameFinish && !MatchExitThisSection)
			{
				GameResult = StoryResultStatus.Clear;
			}

			SaveHistory();

			if (_cardLogic.IsSectionFinish || _cardLogic.IsGameFinish)
			{
				IsPossibleToPassThisTurn = false;
			}
			else
			{
				IsPossibleToPassThisTurn = !GetRecommendHandCombination().Any();
			}
		}

		/// <summary>
		/// Records and saves only when the logic accepts the purchase.
		/// </summary>
		public bool Buy(int index)
		{
			if (!_cardLogic.Buy(index))
			{
				return false;
			}
			_commandHistory.MarkCommandHistory(SuccessCardCommandHistory.CommandType.Buy, index);
			SaveHistory();
			return true;
		}

		/// <summary>
		/// Records 1 for a win and 0 for a loss. The reward is looked up by the id of the current
		/// section number. A loss in a match flagged forceGameorver ends the game as Gameover. Both
		/// paths set AfterMatch.
		/// </summary>
		public void Match(bool win)
		{
			var matchindex = win ? 1 : 0;

			var matchReward = _eventOracle.GetMatchRewardBySectionId(
				Master.SuccessSection.GetByStoryId(StoryId).Find(a => a.sectionNumber == Section).id, win);

			AddScore(matchReward);

			_commandHistory.MarkCommandHistory(SuccessCardCommandHistory.CommandType.Match, matchindex);
			SaveHistory();

			if (!win && _cardLogic.Section.Match.forceGameorver)
			{
				_cardLogic.FinishGame();
				GameResult = StoryResultStatus.Gameover;
				AfterMatch = true;
				return;
			}

			if (_cardLogic.IsGameFinish)
			{
				GameResult = StoryResultStatus.Clear;
			}
			AfterMatch = true;
		}

		public List<ISpecialPractice> GetPartnerNow()
			=> _cardLogic.PracticePartners != null ? _cardLogic.PracticePartners.FindAll(a => !a.AllClear) : new List<ISpecialPractice>();

		public List<ISpecialPractice> GetPartnerByType(int groupId)
			=> _cardLogic.PracticePartners.Count != 0 ? _cardLogic.PracticePartners.FindAll(a => a.CardGroup == groupId && !a.AllClear) : new List<ISpecialPractice>();

		/// <summary>
		/// Returns the first partner at maximum intimacy that is not the current partner and not
		/// all cleared, or null.
		/// </summary>
		public ISpecialPractice GetNextSpecialPractice()
		{
			return _cardLogic.PracticePartners.Count == 0
				? null
				: _cardLogic.PracticePartners.Find(a => a.IntimacyMax && a != SuccessSpecialPracticePartner && !a.AllClear);
		}

		public bool CheckCurrentSectionById(int id)
			=> Master.SuccessSection.GetByStoryId(StoryId).Find(a => a.sectionNumber == Section).id == id;

		public SuccessEventOracle.SuccessEvent GetEvent()
		{
			if (IsSpecialPracticeMode)
			{
				return null;
			}

			var eventEntity = _eventOracle.GetEvent(_cardLogic.MounthId, _cardLogic.Turn);
			if (eventEntity != null)
			{
				// Current points are the card score minus this event's reward points: 500 and 50
				// give 450.
				eventEntity.CharagekiParameter.Reward.CurrentPoints = _scoreExpression.GameScore.CardScore - eventEntity.CharagekiParameter.Reward.RewardPoints;
			}
			return eventEntity;
		}

		public CharagekiParameter GetMatchEvent(bool win)
		{
			var sectionId = Master.SuccessSection.GetByStoryId(StoryId).Find(a => a.sectionNumber == Section).id;
			if (sectionId == 0)
			{
				return null;
			}

			var matchEpisode = _eventOracle.GetMatchEvent(sectionId, win);
			if (matchEpisode != null)
			{
				// Match episodes get the full card score, with nothing subtracted.
				matchEpisode.Reward.CurrentPoints = _scoreExpression.GameScore.CardScore;
			}
			return matchEpisode;
		}

		public CharagekiParameter GetMatchBeforEvent() => _eventOracle.GetMatchBeforeEvent(_cardLogic.Section.id);

		public CharagekiParameter GetEpilog() => IsSpecialPracticeMode ? null : _eventOracle.GetEpilog(_cardLogic.Section);

		public SuccessEventOracle.SuccessEvent GetProlog()
		{
			var result = _eventOracle.GetProlog(_cardLogic.Section);
			// The prolog is returned only on Turn 1 of the section's first month. The oracle is
			// queried either way.
			return _cardLogic.Section.FirstMonthsId != _cardLogic.MounthId || Turn != 1
				? null : result;
		}
		public SuccessCardLogicElapsedState GetElapsedState() => _cardLogic.ElapsedState;

		public SuccessEventOracle.SuccessEvent GetSpecialPracticeClearEpisode()
			=> _eventOracle.GetSpecialPracticeClearEpisode(_cardLogic.SuccessSpecialPracticePartner);
		public FastForwardStatus GetFastForwardStatus() => _eventOracle.FastForwardStatus;

		public EpisodeLog GetLog() => _eventOracle.Log;

		/// <summary>
		/// AfterMatch and IsPossibleToPassThisTurn are kept here and set again by StartGame.
		/// </summary>
		public void Reset()
		{
			_gameData = null;
			_cardLogic = new SuccessCardLogic();
			_eventOracle = new SuccessEventOracle();
			_scoreExpression = null;
			_commandHistory = null;
			GameResult = StoryResultStatus.Unfinished;
		}
		/// <summary>
		/// Only an Unfinished result becomes Gameover. A Clear or Gameover result already set
		/// stays.
		/// </summary>
		public void Abort()
		{
			if (GameResult != StoryResultStatus.Unfinished)
			{
				return;
			}
			GameResult = StoryResultStatus.Gameover;
		}

		private void SaveHistory()
		{
			// DealerHistory is the field StartGame passes back to the logic.
			_gameData.CommandHistory = _commandHistory.PublishHistory();
			_gameData.DealerHistory = _cardLogic.GetDealerHistory();
		}

		private void EventRewardObtain()
		{
			var rewardScore = _eventOracle.RewardObtain(_cardLogic.MounthId, _cardLogic.Turn);
			AddScore(rewardScore);
		}

		/// <summary>
		/// Card points go to the logic. Bonds evidence and treasure boxes go to the score
		/// expression, which must exist, so StartGame has to have run.
		/// </summary>
		private void AddScore(SuccessScore score)
		{
			_cardLogic.AddPoint(score.CardScore);
			_scoreExpression.AddBondsEvidence(score.BondsEvidence);
			_scoreExpression.AddTreasureBox(score.TreasureBox);
		}
	}
}
