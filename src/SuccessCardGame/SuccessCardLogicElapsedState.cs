/*
 * Records snapshots of one success-card update as it runs. The hand, score and special-practice
 * list are captured at the start, after the hand is used, and after the bomb resolves, along with
 * the bomb's blast cards, the replacement card and deck-reset details. The internal setters build
 * new lists or objects from their input, so later additions or removals in the live lists do not
 * alter the record. Reset empties the record so it can be reused.
 */
using System.Linq;
using System.Collections.Generic;
using Minerel.Model;

namespace Minerel.SuccessCardGame
{
    public class SuccessCardLogicElapsedState
    {
        //8/4 更新処理直前のプラン
        public List<SuccessPlanningCard> OriginHand { get; private set; }
        //8/4 山札を捨て札と入れ替える前のプラン
        public List<SuccessPlanningCard> HandBeforeReset { get; private set; }
        //8/4 爆弾の爆風にあたるカード
        public List<SuccessPlanningCard> BombExplosion { get; private set; }
        //8/4 爆弾に当たって補充される次のカード
        public SuccessPlanningCard AdditionalCard { get; private set; }

        //8/4 更新処理直前のスコア
        public SuccessCardScore OriginScore { get; private set; }
        //8/4 カードを使った直後のスコア
        public SuccessCardScore ScoreAfterUseHand { get; private set; }
        //8/4 爆弾処理後のスコア
        public SuccessCardScore ScoreAfterBomb { get; private set; }

        //8/4 更新前の特訓一覧
        public List<ISpecialPractice> OriginPractices { get; private set; }
        //8/4 カードを使った直後の特訓一覧
        public List<ISpecialPractice> PracticesAfterUseHand { get; private set; }
        //8/4 爆弾処理後の特訓一覧
        public List<ISpecialPractice> PracticesAfterBomb { get; private set; }
        //8/4 成功カード道中で挑戦する特訓
        public ISpecialPractice SpecialPractice { get; private set; }
        //8/4 特訓が開始されたかどうか
        public bool SpecialPracticeStarted { get; internal set; }
        //8/4 特訓が終わったかどうか
        public bool SpecialPracticeFinished { get; internal set; }

        //8/8 山札と捨て札の入れ替えが起こったかどうか
        public bool DeckReset { get; private set; }
        //8/8 入れ替えが起こった際に何枚目だったか(0始まり)
        public int? UsedDeckCountWhenDeckReset { get; private set; }

        internal void SetOriginHand(List<SuccessPlanningCard> hands)
        {
            // A new list is taken so that adding or removing cards in the caller's hand later
            // leaves this snapshot unchanged. The card objects themselves are shared, not copied.
            OriginHand = new List<SuccessPlanningCard>(hands);
        }

        internal void SetBombExplosion(List<SuccessPlanningCard> bomds)
        {
            BombExplosion = new List<SuccessPlanningCard>(bomds);
        }

        internal void SetAdditionalCard(SuccessPlanningCard card)
        {
            AdditionalCard = card.CopyAsProduct();
        }

        internal void SetOriginScore(SuccessCardTotalScore score)
        {
            // Each stage's score is a new SuccessCardScore built from the running total at the
            // moment the setter is called, rather than a reference to the total itself.
            OriginScore = new SuccessCardScore(score);
        } 

        internal void SetScoreAfterUseHand(SuccessCardTotalScore score)
        {
            ScoreAfterUseHand = new SuccessCardScore(score);
        }

        internal void SetScoreAfterBomb(SuccessCardTotalScore score)
        {
            ScoreAfterBomb = new SuccessCardScore(score);
        }

        internal void SetOriginPractices(List<SpecialPractice> specialPractices)
        {
            // Practices with AllClear set are dropped and each remaining one is copied. For
            // example, three practices of which one is all clear give a two-item snapshot. The
            // after-hand and after-bomb setters apply the same filter.
            OriginPractices = specialPractices
                .Where(p => !p.AllClear)
                .Select(p => p.Copy())
                .ToList();
        }

        internal void SetPracticesAfterUseHand(List<SpecialPractice> specialPractices) 
        {
            PracticesAfterUseHand = specialPractices
                .Where(p => !p.AllClear)
                .Select(p => p.Copy())
                .ToList();
        }

        internal void SetPracticesAfterBomb(List<SpecialPractice> specialPractices)
        {
            PracticesAfterBomb = specialPractices
                .Where(p => !p.AllClear)
                .Select(p => p.Copy())
                .ToList();
        }

        internal void SetSpecialPractice(SpecialPractice specialPractice) 
        {
            // The null-conditional copy lets a step with no practice record null instead of
            // throwing.
            SpecialPractice = specialPractice?.Copy();
        }

        internal void SetResetDeckRecord(List<SuccessPlanningCard> hands, int usedCount)
        {
            // The flag and the zero-based count of cards used are set together here and cleared
            // together in Reset. So UsedDeckCountWhenDeckReset is non-null exactly when DeckReset
            // is true.
            HandBeforeReset = new List<SuccessPlanningCard>(hands);
            DeckReset = true;
            UsedDeckCountWhenDeckReset = usedCount;
        }

        internal void Reset()
        {
            OriginHand = null;
            HandBeforeReset = null;
            BombExplosion = null;

            // Scores are replaced with empty SuccessCardScore instances rather than null, so the
            // score properties still return an object after Reset. The list and practice
            // properties go back to null.
            OriginScore = new SuccessCardScore();
            ScoreAfterUseHand = new SuccessCardScore();
            ScoreAfterBomb = new SuccessCardScore();

            OriginPractices = null;
            PracticesAfterUseHand = null;
            PracticesAfterBomb = null;
            SpecialPractice = null;

            SpecialPracticeStarted = false;
            SpecialPracticeFinished = false;

            DeckReset = false;
            UsedDeckCountWhenDeckReset = null;
        }
    }
}
