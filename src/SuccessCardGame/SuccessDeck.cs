/*
 * Keeps a card pool and a draw stack built from it. Drawing pops from the stack, and once the
 * stack runs dry it is rebuilt from the pool minus the cards in hand, then mixed by five shuffle
 * steps whose kinds come from the dealer. Each shuffle drains or copies the stack, rearranges the
 * cards and pushes them back, logging the resulting ids. Added cards go both into the pool and
 * onto the top of the stack. Removed cards leave only the pool, so they stay drawable until the
 * next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using UnityEngine;

namespace Minerel.SuccessCardGame
{
	/// <summary>カードの山札です。</summary>
    internal class SuccessDeck
    {
        /// <summary>
        /// Every card the deck owns, including those in hand or already drawn; each rebuild starts
        /// from this list.
        /// </summary>
        readonly List<SuccessPlanningCard> _cardPool;
        readonly SuccessCardDealer _dealer;
        /// <summary>
        /// Draw order, top card popped first; replaced as a whole by every shuffle and rebuild.
        /// </summary>
        Stack<SuccessPlanningCard> _usingDeck;

        public SuccessDeck(IEnumerable<SuccessPlanningCard> pool, SuccessCardDealer dealer)
        {
            _dealer = dealer;
            _cardPool = new List<SuccessPlanningCard>(pool);
            // The sequence is reversed because the Stack constructor leaves the last item on top,
            // so the pool's first card becomes the first drawn.
            _usingDeck = new Stack<SuccessPlanningCard>(pool.Reverse());
        }

        public int UsingDeckRemainCount { get { return _usingDeck.Count; } }
        public int CardPoolNumber { get { return _cardPool.Count; } }

        public SuccessPlanningCard GetDeckTop( IEnumerable<SuccessPlanningCard> hand )
        {
            // An empty stack triggers a rebuild that leaves out cards in hand; if the pool minus
            // the hand is still empty, null is returned.
            if ( _usingDeck.Count == 0 )
            {
				GetNewDeck( hand );
            }
            var card = _usingDeck.Count != 0 ? _usingDeck.Pop() : null;
            if ( card != null ) card.ResetLifeTime();
            return card;
        }

        public List<SuccessPlanningCard> ViewDeckTop( int number )
        {
            var deckTop = new List<SuccessPlanningCard>();
            // A Stack enumerates top first, so the returned list starts with the next card to
            // draw, and the deck itself is left untouched.
            var tempQueue = new Queue<SuccessPlanningCard>(_usingDeck);
            while ( tempQueue.Count > 0 && deckTop.Count < number )
            {
                deckTop.Add( tempQueue.Dequeue() );
            }

            return deckTop;
        }

        public void AddCard(SuccessPlanningCard card)
        {
            _cardPool.Add(card);
            SetCardToDeckTop(card);
        }

        public void RemoveCard(SuccessPlanningCard card)
        {
            _cardPool.Remove(card);
        }

        // リフルシャッフル（スペインスタイル）
        // カードの山を半分に分け、互い違いに重ねてもとに戻す。
        void RiffleShuffle()
        {
            var newDeck = new List<SuccessPlanningCard>();
            var leftDeck = new Queue<SuccessPlanningCard>();
            var rightDeck = new Queue<SuccessPlanningCard>();

            // The left half takes the top ceil(n/2) cards, since each pop both grows left and
            // shrinks the stack. With a..e from the top, left gets a b c and right gets d e, and
            // the interleave gives a d b e c.
            while ( leftDeck.Count < _usingDeck.Count )
            {
                leftDeck.Enqueue( _usingDeck.Pop() );
            }

            while ( _usingDeck.Count > 0 )
            {
                rightDeck.Enqueue( _usingDeck.Pop() );
            }

            while ( rightDeck.Count > 0 )
            {
                newDeck.Add( leftDeck.Dequeue() );
                newDeck.Add( rightDeck.Dequeue() );
            }

            // With an odd count, the left half holds the one extra card, which goes last.
            if ( leftDeck.Count > 0 ) newDeck.Add( leftDeck.Dequeue() );
            // The reverse before rebuilding keeps newDeck's order as the top-down order, so the
            // log prints the bottom card first.
            newDeck.Reverse();
            _usingDeck = new Stack<SuccessPlanningCard>( newDeck );

            string shuffleResult = string.Join( " ", newDeck.Select( c => c.id.ToString() ).ToArray() );
            Debug.Log( "[SuccessCardManager]RiffeShuffleの結果: " + shuffleResult );
        }

        // ディーラーシャッフル
        // カードを等間隔にカットして山を重ねる
        void DealerShuffle( int sepapator )
        {
            var before = _usingDeck.ToList();
            // Cards are dealt into piles by index modulo the separator and stacked pile by pile.
            // With 10 cards and 4 piles, the top-down order becomes 0 4 8 1 5 9 2 6 3 7.
            var after = Enumerable.Range( 0, _usingDeck.Count )
                                  .GroupBy( i => i % sepapator, i => before[ i ] )
                                  .SelectMany( g => g )
                                  .ToList();

            after.Reverse();
            _usingDeck = new Stack<SuccessPlanningCard>( after );

            string shuffleResult = string.Join( " ", after.Select( c => c.id.ToString() ).ToArray() );
            Debug.Log( "[SuccessCardManager]DealerShuffleの結果: " + shuffleResult );
        }

        // インドシャッフル
        // カードの山を大まかに真っ二つ＋下に適当にカットして山を重ねる
        // ディーラーシャッフルとセットで使われることが多い
        void HinduShuffle(int separator)
        {
            var leftDeck = new List<SuccessPlanningCard>();
            // Integer division floors before FloorToInt. With 10 cards and 3, limit is 20/3 = 6,
            // so the top six are lifted and the bottom four move above them, giving top-down 6 7 8
            // 9 0 1 2 3 4 5.
            var limit = Mathf.FloorToInt( _usingDeck.Count * ( separator - 1 ) / separator );
            while ( leftDeck.Count < limit )
            {
                leftDeck.Add( _usingDeck.Pop() );
            }

            var rightDeck = new List<SuccessPlanningCard>();
            while ( _usingDeck.Count > 0 )
            {
                rightDeck.Add( _usingDeck.Pop() );
            }

            rightDeck.AddRange( leftDeck );

            rightDeck.Reverse();
            _usingDeck = new Stack<SuccessPlanningCard>( rightDeck );
            
            string shuffleResult = string.Join( " ", rightDeck.Select( c => c.id.ToString() ).ToArray() );
            Debug.Log( "[SuccessCardManager]HinduShuffleの結果: " + shuffleResult );
        }

        void Shuffle(int count)
        {
            // Applies the shuffle kinds the dealer returns for count, in that order; an unknown
            // kind throws.
            var shuffle = _dealer.Deal( count );
            foreach ( var type in shuffle )
            {
                switch ( type )
                {
                    case SuccessCardDealer.ShuffleType.Riffle:
                        RiffleShuffle();
                        break;
                    case SuccessCardDealer.ShuffleType.Hindu:
                        HinduShuffle( 3 );
                        break;
                    case SuccessCardDealer.ShuffleType.Dealer:
                        DealerShuffle( 4 );
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

		/// <summary>
		/// Makes the card the next one GetDeckTop returns.
		/// </summary>
		void SetCardToDeckTop( SuccessPlanningCard card ) => _usingDeck.Push( card );

		/// <summary>デッキの中で使っているのをまだ使っていないカードプールにする。</summary> 
		public void GetNewDeck( IEnumerable<SuccessPlanningCard> hand = null )
		{
			// Starting from the whole pool brings back cards drawn earlier. Each hand entry
			// removes at most one matching card, and only if it is present.
			var pool = new List<SuccessPlanningCard>( _cardPool );
			if ( hand != null )
			{
				foreach ( var card in hand )
				{
					if ( pool.Contains( card ) )
					{
						pool.Remove( card );
					}
				}
			}
			pool.Reverse();
			_usingDeck = new Stack<SuccessPlanningCard>( pool );
			// Every rebuild asks the dealer for five shuffle steps.
			Shuffle( 5 );
		}
	}
}
