/*
 * Runs a turn-based card training game. StartGame builds the decks, shop and score and deals the
 * first hand; each UseHand call then scores the chosen cards, applies the first card's effects and
 * hands control to TurnEnd. TurnEnd discards the used cards, ticks and explodes bomb cards, and
 * enters or leaves special-practice mode. It then advances turn, month and section through
 * NextTurn, NextMounth and NextSection. Two deck and hand pairs exist, normal and special, and
 * _deck and _hand always point at the active pair. When IsSectionFinish is set, play stops until
 * StartSection is called; ElapsedState records snapshots at each step for the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using master = Minerel.Manager.Master;
using model = Minerel.Model;
namespace Minerel.SuccessCardGame
{
    /// <summary>
    /// Game state for one play-through; not thread-safe, and every public action assumes StartGame
    /// has already run.
    /// </summary>
    public class SuccessCardLogic
    {
        /// <summary>
        /// 手札の枚数
        /// </summary>
        private const int HandLimit = 5;
        /// <summary>
        /// 次に引く手札が見えるターン数
        /// </summary>
        public const int NextCardLimit = 3;
        /// <summary>
        /// 特訓の最大枚数
        /// </summary>
        public const int PracticeLimit = 4;

        /// <summary>
        /// Copied from the initial data on each StartGame, so later changes to the caller's list do
        /// not reach the deck.
        /// </summary>
        private readonly List<model.SuccessPlanningCard> _originalDeckList = new List<model.SuccessPlanningCard>();
        private readonly List<model.SuccessPlanningCard> _shopLineup = new List<model.SuccessPlanningCard>();
        private readonly List<model.SuccessPlanningCard> _specialDeckList = new List<model.SuccessPlanningCard>();
        /// <summary>
        /// One dealer is shared by the normal and every special deck; StartGame clears it and can
        /// preload history from GetDealerHistory.
        /// </summary>
        private readonly SuccessCardDealer _dealer = new SuccessCardDealer();
        /// <summary>
        /// WinEpisodeId of each cleared special practice, queued in clear order and drained one at
        /// a time by GetClearedSpecialPractice.
        /// </summary>
        private readonly Queue<int> _clearedSpecialPractices = new Queue<int>();

        /// <summary>
        /// 山札
        /// </summary>
        private SuccessDeck _deck;
        /// <summary>
        /// The normal-mode deck; _deck is switched back to it when a special practice ends.
        /// </summary>
        private SuccessDeck _normalDeck;
        /// <summary>
        /// Rebuilt from _specialDeckList each time a special practice starts.
        /// </summary>
        private SuccessDeck _specialDeck;
        /// <summary>
        /// 手札
        /// </summary>
        private List<model.SuccessPlanningCard> _hand;
        /// <summary>
        /// Keeps its cards while a special practice runs, so the normal hand resumes where it left
        /// off.
        /// </summary>
        private List<model.SuccessPlanningCard> _normalHand;
        private List<model.SuccessPlanningCard> _specialHand;
        /// <summary>
        /// 回数スコア(力・速度・技術)
        /// </summary>
        private SuccessCardTotalScore _score;
        /// <summary>
        /// カードショップ
        /// </summary>
        private SuccessCardGameShop _shop;
        /// <summary>
        /// ターンが経過しない残りカード回数
        /// </summary>
        private int _noTurnElapseCount;
        /// <summary>
        /// ストーリーID
        /// </summary>
        private int _storyId;
        /// <summary>
        /// ストーリー区切りデータ
        /// </summary>
        private List<model.Master.SuccessSection> _storySections;
        /// <summary>
        /// 選手特訓情報
        /// </summary>
        private List<model.PartnerCharacterEncounter> _partnerCharacterEncounters;
        /// <summary>
        /// 特訓中一覧
        /// </summary>
        private List<SpecialPractice> _practices;
        /// <summary>
        /// 現在の月
        /// </summary>
        private int _mounth;
        /// <summary>
        /// スペシャル特訓モード
        /// </summary>
        private SpecialPractice _specialPractice;
        /// <summary>
        /// ゲーム中に獲得した絆エビデンス（プールされており、Response受信時に反映)
        /// </summary>
        private SuccessBondsEvidence _bondsEvidencePool;
        /// <summary>
        /// True when the last NextTurn spent a pending no-turn-elapse count instead of advancing
        /// Turn.
        /// </summary>
        public bool ExtraTurn { get; private set; }

        //  画面演出の関係で
        public SuccessCardLogicElapsedState ElapsedState { get; private set; }

        /// <summary>
        /// Special-practice mode is defined only by _specialPractice being set; EndSpecialPractice
        /// clears it.
        /// </summary>
        public bool IsSpecialPracticeMode
        {
            get
            {
                return _specialPractice != null;
            }
        }
        public bool IsGameFinish { get; private set; }
        public bool IsSectionFinish { get; private set; }
        /// <summary>
        /// ショップでの現在の購入可能性
        /// </summary>
        public bool Buyable { get; private set; }
        /// <summary>
        /// 現在のスコアで買えるものはあるか
        /// </summary>
        public bool BuyableProductExsit
        {
            get
            {
                // Checks the shop against a fresh score built from the current totals.
                return _shop.CheckBuyableProductExsit(new SuccessCardScore(_score));
            }
        }
        /// <summary>
        /// ストーリーID
        /// </summary>
        public int StoryId
        {
            get
            {
                return _storyId;
            }
        }

        /// <summary>
        /// _mounth is a 1-based position in Section.Months, so _mounth 1 reads Months[0].
        /// </summary>
        public int Month
        {
            get
            {
                // Returns the calendar month stored in the section data, not the position.
                return Section.Months[(_mounth - 1)].month;
            }
        }
        public model.Master.SuccessSection Section { get; private set; }
        /// <summary>
        /// Set by StartSection to the month shown just before the switch; 0 for the first section.
        /// </summary>
        public int PreviousSectionLastMonth { get; private set; }
        public int Turn { get; private set; }
        public int MounthId
        {
            get
            {
                return Section.Months[(_mounth - 1)].id;
            }
        }
        /// <summary>
        /// 現在の回数スコア
        /// </summary>
        public ITotalScore Score
        {
            get
            {
                return _score;
            }
        }

        public ISuccessCardShop ShopLineup
        {
            get
            {
                return _shop;
            }
        }

        public ISpecialPractice SuccessSpecialPracticePartner
        {
            get
            {
                return _specialPractice;
            }
        }

        public List<ISpecialPractice> PracticePartners
        {
            get
            {
                // Returns a new list each time, so callers cannot add or remove entries in
                // _practices.
                return new List<ISpecialPractice>(_practices.Cast<ISpecialPractice>());
            }
        }

        /// <summary>
        /// 山札の残り枚数
        /// </summary>
        public int DeckRemainCount
        {
            get
            {
                return _deck.UsingDeckRemainCount;
            }
        }

        public int UsedCardCount
        {
            get
            {
                // _hand.Count counts every slot, nulls included, so with a pool of 20, 12 left in
                // the deck and 5 slots this gives 3.
                return _deck.CardPoolNumber - DeckRemainCount - _hand.Count;
            }
        }

        /// <summary>
        /// 育成スタート
        /// </summary>
        /// <param name="initialData"></param>
        /// <param name="dealerHistory"></param>
        public void StartGame(SuccessCardInitialData initialData, SuccessCardDealer.DealerHistoryItem[] dealerHistory = null)
        {
            // Resets every flag first, so StartGame can also restart a finished game.
            IsGameFinish = false;
            IsSectionFinish = false;
            ExtraTurn = false;

            ElapsedState = new SuccessCardLogicElapsedState();

            _originalDeckList.Clear();
            _originalDeckList.AddRange(initialData.OriginalDeckList);
            _shopLineup.Clear();
            _shopLineup.AddRange(initialData.ShopLineup);
            _specialDeckList.Clear();
            _specialDeckList.AddRange(initialData.SpecialDeckList);
            _storyId = initialData.storyId;

            _score = new SuccessCardTotalScore();
            // The shop is built after _shopLineup is refilled, since it takes that list.
            _shop = new SuccessCardGameShop(_shopLineup);
            _partnerCharacterEncounters = initialData.PartnerCharacterEncounters;
            _practices = new List<SpecialPractice>();
            _specialPractice = null;
            _storySections = master.SuccessSection.GetByStoryId(_storyId);
            // Sections are ordered by sectionNumber so that index 0 is the first section and
            // StartSection can index by number.
            _storySections.Sort((a, b) => a.sectionNumber - b.sectionNumber);
            Section = _storySections[0];
            PreviousSectionLastMonth = 0;
            _bondsEvidencePool = SuccessBondsEvidence.Zero;

            _mounth = 1;
            Turn = 1;

            _normalHand = new List<model.SuccessPlanningCard>();
            _hand = _normalHand;

            // History is loaded before the deck is built, so the new deck deals through the
            // replayed history.
            _dealer.Clear();
            if(dealerHistory != null) {
                _dealer.AddHistory(dealerHistory);
            }

            _normalDeck = new SuccessDeck(_originalDeckList, _dealer);
            _deck = _normalDeck;

            // The hand is still empty here; the five null slots are added afterwards and TurnStart
            // fills them through Draw.
            _deck.GetNewDeck(_hand);
            for (var i = 0; i < HandLimit; i++)
            {
                _hand.Add(null);
            }
            TurnStart();
        }

        /// <summary>
        /// SectionをすすめるActionを行う
        /// </summary>
        public void StartSection()
        {
            // Only acts after NextSection has set IsSectionFinish and the game is still running;
            // otherwise it does nothing.
            if (!IsSectionFinish || IsGameFinish)
            {
                return;
            }

            // Read before Section changes, because Month reads the current Section.
            PreviousSectionLastMonth = Month;

            // Uses the current sectionNumber as the index into the sorted list; with sections
            // numbered 1..N, section 1 leads to element 1, the second section, and NextSection's
            // check keeps the index in range.
            Section = _storySections[Section.sectionNumber];
            _mounth = 1;
            Turn = 1;
            // Practices do not carry over between sections.
            _practices.Clear();

            // All slots are emptied and a new deck is built, so the next section starts from a
            // fresh hand of draws.
            for (var i = 0; i < HandLimit; i++)
            {
                _hand[i] = null;
            }
            _deck.GetNewDeck(null);

            IsSectionFinish = false;

            TurnStart();
        }

        /// <summary>
        /// 手札を返します。
        /// </summary>
        /// <returns></returns>
        public List<model.SuccessPlanningCard> GetHand()
        {
            return _hand;
        }

        /// <summary>
        /// 山札から３枚引いた内容を返します。(山札は減らない)
        /// </summary>
        /// <returns></returns>
        public List<model.SuccessPlanningCard> ViewNextCard()
        {
            // Peeks at the next NextCardLimit cards without drawing them.
            return _deck != null ? _deck.ViewDeckTop(NextCardLimit) : null;
        }

        /// <summary>
        /// 獲得した絆エビデンスを受けとる（受け取ると内部的にはクリアされる）
        /// </summary>
        /// <returns></returns>
        public SuccessBondsEvidence ReceiveBondsEvidence()
        {
            // Effects add into the pool during play, and this hands the total over and starts a
            // new one from Zero.
            var receive = _bondsEvidencePool;
            _bondsEvidencePool = SuccessBondsEvidence.Zero;
            return receive;
        }

        /// <summary>
        /// カードの利用
        /// カードの効果適用
        /// </summary>
        /// <param name="cards"></param>
        public void UseHand(List<int> cards)
        {
            // The snapshot must be taken before any card effect changes the hand, score or
            // practices.
            RecordElapsedStateBeforeUseHand();

            // Sums the points of every selected card; for example cards 0 and 2 with power 3 and 5
            // give power 8, and an empty list gives Zero.
            var plusScore = cards.Aggregate(SuccessCardScore.Zero, (current, card) => current + new SuccessCardScore(_hand[card].GetPowerPoint(), _hand[card].GetSpeedPoint(), _hand[card].GetTechniquePoint()));

            float diameter;
            int intimacyUp;
            bool resetHand;
            // Only the first index in cards supplies effects; the others add only their points.
            PlayAction(cards, out diameter, out intimacyUp, out resetHand);

            // During a special practice, points go to the practice and not to the total score, and
            // no intimacy is given.
            if (IsSpecialPracticeMode)
            {
                _specialPractice.AddSpecialPracticeScore(plusScore, diameter);
            }
            else
            {
                _score.AddScore(plusScore, diameter);
                foreach (var practice in _practices)
                {
                    if (practice.AllClear) { continue; }
                    foreach (var index in cards)
                    {
                        // Each selected card whose group matches an uncleared practice adds its
                        // Intimacy times intimacyUp; Intimacy 2 with an IntimacyUp effect of 3
                        // adds 6.
                        if (practice.CardGroup == _hand[index].cardGroup) { practice.AddIntimacy(_hand[index].Intimacy * intimacyUp); }
                    }
                }
            }
            if (resetHand)
            {
                // A shuffle that resets the hand discards all five slots, not just the played
                // ones.
                cards = new List<int>() { 0, 1, 2, 3, 4};
            }
            ElapsedState.SetScoreAfterUseHand(_score);
            ElapsedState.SetPracticesAfterUseHand(_practices);
            // TurnEnd empties the listed slots and moves the game on.
            TurnEnd(cards);
        }

        /// <summary>
        /// 購入
        /// </summary>
        /// <param name="index">product index</param>
        public bool Buy(int index)
        {
            // One purchase per turn: TurnStart sets Buyable only in normal mode, and a purchase or
            // a special practice start clears it.
            if (!Buyable) { return false; }

            var product = _shop.GetProduct(index);
            
            if (product == null) { return false; }
            // Each price part must be covered by its own total; spare power cannot pay for speed.
            if (product.pricePointPower > _score.TotalPower || product.pricePointTechnique > _score.TotalTechnique || product.pricePointSpeed > _score.TotalSpeed) { return false; }
            // The -1f factor takes the price off the totals.
            _score.AddScore(product.GetPrice(), -1f);
            // Buying is possible only in normal mode, so the card always joins the normal deck.
            _deck.AddCard(product);

            _shop.Purchase(index);
            Buyable = false;

            ElapsedState.SetAdditionalCard(product);
            return true;
        }

        public SuccessCardDealer.DealerHistoryItem[] GetDealerHistory()
        {
            // The returned items can be passed back to StartGame to replay the same dealing.
            return _dealer.PublishHistory();
        }
        
        public void AddPoint(SuccessCardScore reward)
        {
            _score.AddScore(reward, 1f);
        }
        public void FinishGame()
        {
            IsGameFinish = true;
        }

        /// <summary>
        /// クリアされた特訓。クリアが古い順に
        /// </summary>
        /// <returns></returns>
        public int GetClearedSpecialPractice()
        {
            // Returns 0 when no cleared practice is waiting.
            return _clearedSpecialPractices.Count != 0 ? _clearedSpecialPractices.Dequeue() : 0;
        }

        /// <summary>
        /// 山札一番上のカードを保持する
        /// </summary>
        /// <returns></returns>
        private model.SuccessPlanningCard Draw()
        {
            // An empty deck is about to be rebuilt by the draw, so the reset is recorded first,
            // with the used count from before the draw.
            if (DeckRemainCount == 0)
            {
                ElapsedState.SetResetDeckRecord(_hand, UsedCardCount);
            }

            return _deck != null ? _deck.GetDeckTop(_hand) : null;
        }

        /// <summary>
        /// ターンの開始
        /// </summary>
        private void TurnStart()
        {
            // After a section ends, no cards are drawn until StartSection runs.
            if (IsSectionFinish) { return; }

            for (var i = 0; i < HandLimit; i++)
            {
                // Only empty slots are refilled, so cards kept from earlier turns stay in place.
                if (_hand[i] == null) { _hand[i] = Draw(); }
            }
            // Special mode skips practice expiry, new encounters and shop access.
            if (IsSpecialPracticeMode) { return; }
            // Practices whose remaining turn count has reached 0 leave before new encounters are
            // added.
            _practices.RemoveAll(p => p.RemainingTurnCount == 0);

            // Encounters start on the matching month id and turn, unless that encounter is already
            // in the practice list.
            var encounters = _partnerCharacterEncounters.FindAll(
                _ =>
                _.monthId == Section.Months[(_mounth - 1)].id &&
                _.startTurn == Turn &&
                _practices.All(p => p.Model != _));

            foreach (var encounter in encounters)
            {
                // Stops adding once 4 practices are still uncleared, the same value as
                // PracticeLimit; cleared ones do not count.
                if (_practices.Count(p => !p.AllClear) == 4) { break; }
                _practices.Add(new SpecialPractice(encounter));
            }
            Buyable = true;
        }

        /// <summary>
        /// ターン終了
        /// </summary>
        private void TurnEnd(IEnumerable<int> index)
        {
            // The flags describe only this turn, so both start false.
            ElapsedState.SpecialPracticeFinished = false;
            ElapsedState.SpecialPracticeStarted = false;

            // 手札を捨てる
            foreach (var i in index)
            {
                // Slots of the played cards are emptied before bomb handling, so those cards
                // cannot explode.
                _hand[i] = null;
            }

            // While a no-turn-elapse count is pending, bombs do not tick; this includes a count
            // just set by this turn's card.
            if (_noTurnElapseCount == 0)
            {
                for (var i = 0; i < HandLimit; i++)
                {
                    if (_hand[i] == null) { continue; }
                    if (_hand[i].BombCard || _hand[i].LuckyBombCard)
                    {
                        // All bombs are decremented in one pass before any is checked, so every
                        // bomb loses exactly one point of lifetime per turn.
                        _hand[i].DecrementLifeTime();
                    }
                }
                // カードのライフタイムから爆発を判定する。
                var bombIndexes = new List<int>();
                for (var i = 0; i < HandLimit; i++)
                {
                    if (_hand[i] == null) { continue; }
                    if (_hand[i].BombCard || _hand[i].LuckyBombCard)
                    {
                        if (_hand[i].Currentlifetime == 0)
                        {
                            bombIndexes.Add(i);
                        }
                    }
                }
                if (bombIndexes.Count != 0)
                {
                    // The exploding cards are recorded before FulfillmentEffects empties their
                    // slots.
                    ElapsedState.SetBombExplosion(bombIndexes.Select(c => _hand[c]).ToList());
                    FulfillmentEffects(bombIndexes);
                    ElapsedState.SetScoreAfterBomb(_score);
                    ElapsedState.SetPracticesAfterBomb(_practices);
                }
            }

            if (IsSpecialPracticeMode)
            {
                // A cleared practice ends at once and control falls through to the normal flow
                // below.
                if (_specialPractice.IsClear())
                {
                    EndSpecialPractice(true);
                }
                else
                {
                    // Spends a special turn; while turns remain, the practice goes on with a
                    // refilled special hand.
                    if (NextTurn())
                    {
                        if (!IsSectionFinish)
                        {
                            TurnStart();
                        }
                        return;
                    }
                    // Out of special turns without clearing, the practice fails and normal flow
                    // resumes.
                    EndSpecialPractice(false);
                }
            }
            foreach (var practice in _practices)
            {
                // The first uncleared practice at maximum intimacy starts a special practice; the
                // normal turn does not advance this time.
                if (practice.IntimacyMax && !practice.AllClear)
                {
                    ElapsedState.SpecialPracticeStarted = true;
                    StartSpecialPractice(practice);
                    // Fills the new special hand, which StartSpecialPractice left as five null
                    // slots.
                    TurnStart();
                    return;
                }
            }

            foreach (var practice in _practices)
            {
                // The count does not change inside the loop, so either every practice ticks or
                // none does.
                if (_noTurnElapseCount > 0)
                {
                    break;
                }
                practice.TurnElapsed();
            }

            if (NextTurn())
            {
                TurnStart();
            }
            else
            {
                // NextTurn returns false only when the last section has ended.
                GameFinish();
            }
        }

        /// <summary>
        /// with 爆弾
        /// </summary>
        private bool NextTurn()
        {
            if (IsSpecialPracticeMode)
            {
                // In special mode only the practice's own turn counter moves; Turn and month stay
                // as they are.
                return _specialPractice.SpecialTurnElapsed();
            }
            if (_noTurnElapseCount > 0)
            {
                // Each pending count gives one extra turn; an effect value of 2 means the next two
                // turn ends leave Turn unchanged.
                _noTurnElapseCount--;
                ExtraTurn = true;
                return true;
            }
            ExtraTurn = false;

            // Turn is 1-based and runs up to the month's turn count; at that point the month
            // advances and Turn restarts at 1.
            if (Turn >= Section.Months[(_mounth - 1)].turn)
            {
                return NextMounth();
            }
            Turn++;
            return true;
        }

        /// <summary>
        /// 月の進行
        /// </summary>
        /// <returns></returns>
        private bool NextMounth()
        {
            // At the last month, the section ends; false comes back only if it was also the last
            // section.
            if (_mounth >= Section.Months.Count && !NextSection())
            {
                return false;
            }
            // When the section has just ended, _mounth is left alone because StartSection resets
            // it; TurnStart then returns early.
            if (!IsSectionFinish)
            {
                _mounth++;
            }
            Turn = 1;
            return true;
        }

        /// <summary>
        /// 区間の進行
        /// </summary>
        /// <returns></returns>
        private bool NextSection()
        {
            // Set even for the last section, and then the game finishes as well.
            IsSectionFinish = true;
            // With sections numbered 1..N, this is false only for section N.
            return Section.sectionNumber < _storySections.Count;
        }

        /// <summary>
        /// 育成終了
        /// </summary>
        private void GameFinish()
        {
            IsGameFinish = true;
        }

        /// <summary>
        /// 特訓開始
        /// </summary>
        /// <param name="practice"></param>
        private void StartSpecialPractice(SpecialPractice practice)
        {
            _specialPractice = practice;
            _specialPractice.StartSpecialPractice();
            // Each practice gets a new deck that shares the dealer, so its dealing is also kept in
            // the dealer history.
            _specialDeck = new SuccessDeck(_specialDeckList, _dealer);
            _specialHand = new List<model.SuccessPlanningCard>();
            _deck = _specialDeck;
            _hand = _specialHand;

            // Unlike StartGame, the null slots are added before the deck is built.
            for (var i = 0; i < HandLimit; i++)
            {
                _hand.Add(null);
            }
            _deck.GetNewDeck(_hand);
            // No shop purchases while the practice runs.
            Buyable = false;
        }

        /// <summary>
        /// 特訓終了時
        /// </summary>
        /// <param name="isClear"></param>
        private void EndSpecialPractice(bool isClear)
        {
            if (isClear)
            {
                // On success the practice's clear score is added and its episode id is queued for
                // GetClearedSpecialPractice.
                _score.AddScore(_specialPractice.ClearScore(), 1f);
                _clearedSpecialPractices.Enqueue(_specialPractice.WinEpisodeId);
                _specialPractice.LevelUp();
            }
            else
            {
                // On failure ClearCount is still added to the total score.
                _score.AddScore(_specialPractice.ClearCount, 1f);
                _specialPractice.ClearFailure();
            }
            _specialPractice = null;
            _deck = _normalDeck;
            // The normal hand keeps the cards it held when the practice began; its emptied slots
            // are refilled by the next TurnStart.
            _hand = _normalHand;

            ElapsedState.SpecialPracticeFinished = true;
        }

        /// <summary>
        /// 先頭のカードに設定されているアクションを行う
        /// </summary>
        /// <param name="cards"></param>
        /// <param name="diameter"></param>
        /// <param name="intimacyUp"></param>
        /// <param name="resetHand"></param>
        private void PlayAction(IList<int> cards, out float diameter, out int intimacyUp, out bool resetHand)
        {
            // Defaults used when the card has no matching effect: a factor of 1, an intimacy
            // multiplier of 1 and no hand reset.
            diameter = 1f;
            intimacyUp = 1;
            resetHand = false;
            if (!cards.Any()) { return; }
            // Effects come from the first selected card only.
            var actionCardIndex = cards[0];

            foreach (var effect in _hand[actionCardIndex].PositiveEffects)
            {
                switch (effect.Effect)
                {
                    // Point effects add nothing here; UseHand's sum already reads each card's
                    // points.
                    case Minerel.Model.SuccessCardEffectEnum.GetPointPower:
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.GetPointTechnique:
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.GetPointSpeed:
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidencePower:
                        // Bond evidence only builds up in the pool until ReceiveBondsEvidence
                        // takes it.
                        _bondsEvidencePool.Power += effect.value;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidenceTechnique:
                        _bondsEvidencePool.Technique += effect.value;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidenceSpeed:
                        _bondsEvidencePool.Speed += effect.value;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.WildGroup:
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.Shuffle:
                        resetHand = ActionShuffle(effect.value);
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.PointUp:
                        // A value of 20 gives a factor of 1.2; a second PointUp replaces the first
                        // rather than compounding.
                        diameter = (100 + effect.value) / 100f;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.Discard:
                        ActionDiscard(cards, actionCardIndex, effect.value);
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.NoTurnElapsed:
                        // Overwrites any pending count instead of adding to it.
                        _noTurnElapseCount = effect.value;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.IntimacyUp:
                        intimacyUp = effect.value;
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.IntimacyDuplationByGroup:
                        ActionIntimacyDuplation(effect.value);
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.DetainPartnerOneTurnByGroup:
                        ActionDetainPartnerByGroup(effect.value, 1);
                        break;
                    case Minerel.Model.SuccessCardEffectEnum.DetainPartnerTwoTurnsByGroup:
                        ActionDetainPartnerByGroup(effect.value, 2);
                        break;
                    default:
                        // Any effect not listed stops the turn with an exception.
                        throw new ArgumentOutOfRangeException("不正のカード効果", new Exception("UnknowEffect"));
                }
            }
        }

        /// <summary>
        /// デメリット効果を処理します
        /// </summary>
        /// <param name="cards"></param>
        private void FulfillmentEffects(IEnumerable<int> cards)
        {
            // Applies the negative effects of each exploded bomb in cards, then empties its slot.
            var shuffle = false;
            foreach (var i in cards)
            {
                int intimacyDown = 0;
                var down = new SuccessCardScore();
                foreach (var effect in _hand[i].NegativeEffects)
                {
                    switch (effect.Effect)
                    {
                        case Minerel.Model.SuccessCardEffectEnum.GetPointPower:
                            // Point effects build up in down and are applied once per card, with
                            // factor 1f.
                            down.Power+= effect.value;
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.GetPointTechnique:
                            down.Technique += effect.value;
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.GetPointSpeed:
                            down.Speed += effect.value;
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidencePower:
                            // Bond evidence is reduced but never below 0; a pool power of 3 hit by
                            // 5 becomes 0.
                            _bondsEvidencePool.Power = Math.Max(_bondsEvidencePool.Power - effect.value, 0);
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidenceTechnique:
                            _bondsEvidencePool.Technique = Math.Max(_bondsEvidencePool.Technique - effect.value, 0);
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.GetBondsEvidenceSpeed:
                            _bondsEvidencePool.Speed = Math.Max(_bondsEvidencePool.Speed - effect.value, 0);
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.Shuffle:
                            // A later Shuffle effect overwrites this result.
                            shuffle = ActionShuffle(effect.value);
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.PointUp:
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.Discard:
                            // デメリット効果の破棄は自分のみ対象
                            ActionDiscard(new List<int> { i }, i, effect.value);
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.NoTurnElapsed:
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.IntimacyUp:
                            // The last IntimacyUp value on the card is kept and then added to each
                            // practice in the list.
                            intimacyDown = effect.value;
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.WildGroup:
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.IntimacyDuplationByGroup:
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.DetainPartnerOneTurnByGroup:
                            break;
                        case Minerel.Model.SuccessCardEffectEnum.DetainPartnerTwoTurnsByGroup:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("不正のカード効果", new Exception("UnknowEffect"));
                    }
                }
                _score.AddScore(down,1f);
                foreach (var practice in _practices)
                {
                    // 特訓消化の減少
                    practice.AddIntimacy(intimacyDown);
                }
                // The exploded card leaves the hand; the next TurnStart refills the slot.
                _hand[i] = null;
            }
            if (!shuffle){ return; }

            // シャッフル指定は手持の非爆弾のカードを捨てます
            for (var i = 0; i < HandLimit; i++)
            {
                // Only cards whose BombCard is false are discarded by a negative shuffle.
                if (_hand[i] == null || _hand[i].BombCard) { continue; }
                _hand[i] = null;
            }
        }
        /// <summary>
        /// カードの山のシャッフルを行います
        /// </summary>
        /// <param name="effect">0:山札 1:捨て札 2:手札</param>
        /// <returns></returns>
        private bool ActionShuffle(int effect)
        {
            // The return value tells the caller whether to discard the hand: true for 0 and 1,
            // false for 2, where the hand is passed to the new deck.
            switch (effect)
            {
                case 0:
                    _deck.GetNewDeck(null);
                    return true;
                case 1:
                    return true;
                case 2:
                    _deck.GetNewDeck(_hand);
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("「アクションカード効果エラー」不正のシャッフル対象",new Exception("UnknowEffectValue"));
            }
        }

        /// <summary>
        /// カードを捨てます
        /// 捨て札のスドック引数を介して行います
        /// </summary>
        /// <param name="cards"></param>
        /// <param name="actionCardIndex"></param>
        /// <param name="effect">0:全員 1:自分以外 2:自分のみ</param>
        private void ActionDiscard(IEnumerable<int> cards, int actionCardIndex, int effect)
        {
            // Works on a copy, so removing the action card does not change the caller's list.
            var discardTargetCards = new List<int>(cards);
            switch (effect)
            {
                case 0:
                    break;
                case 1:
                    // Removes only the first occurrence of the action card's index.
                    discardTargetCards.Remove(actionCardIndex);
                    break;
                case 2:
                    discardTargetCards = new List<int>() { actionCardIndex };
                    break;
                default:
                    throw new ArgumentOutOfRangeException("「アクションカード効果エラー」不正の破棄対象", new Exception("UnknowEffectValue"));
            }
            foreach (var i in discardTargetCards)
            {
                // Cards are removed from the deck pool; their hand slots stay filled until TurnEnd
                // empties them.
                _deck.RemoveCard(_hand[i]);
            }
        }

        /// <summary>
        /// 特訓相手の現在の特訓度を加算します
        /// </summary>
        /// <param name="group"></param>
        private void ActionIntimacyDuplation(int group)
        {
            foreach (var p in _practices.Where(p => !p.AllClear && p.CardGroup == group))
            {
                // Doubles intimacy for uncleared practices of the group: intimacy 4 gets 4 more.
                p.AddIntimacy(p.Intimacy);
            }
        }

        /// <summary>
        /// 特訓相手の拘留期間を指定ターン分加算します
        /// </summary>
        /// <param name="group"></param>
        /// <param name="turn"></param>
        private void ActionDetainPartnerByGroup(int group, int turn)
        {
            foreach (var p in _practices.Where(p => !p.AllClear && p.CardGroup == group))
            {
                // Adds 1 or 2 turns back to each matching uncleared practice.
                p.RecoverRemainingTurnCount(turn);
            }
        }

        private void RecordElapsedStateBeforeUseHand()
        {
            // Clears the previous turn's record before taking the new snapshot.
            ElapsedState.Reset();
            ElapsedState.SetOriginHand(_hand);
            ElapsedState.SetOriginScore(_score);
            ElapsedState.SetOriginPractices(_practices);
            ElapsedState.SetSpecialPractice(_specialPractice);
        }
    }
}
