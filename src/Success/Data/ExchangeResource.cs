/*
 * Value pair of card score and bond evidence that an exchange costs, with component-wise addition
 * and subtraction and a check that one pair covers another.
 */
using Minerel.SuccessCardGame;

namespace Minerel.Success.Data {
	/// <summary>交換に必要な総量を表す構造体</summary>
	public struct ExchangeResource {
		/// <summary>カード得点</summary>
		public SuccessCardScore cardScore;
		/// <summary>絆芽</summary>
		public SuccessBondsEvidence bondsEvidence;
		/// <summary>0で初期化された値です。</summary>
		public static ExchangeResource Zero = default(ExchangeResource);

		/// <summary>何もない状態かどうか。何か値が指定されていれば偽。</summary>
		public bool Empty {
			// True only when neither component reports an existing value, so a pair holding only
			// bond evidence is not empty.
			get { return !cardScore.Exists() && !bondsEvidence.Exists(); }
		}

		/// <summary>引数の値を満たしているか。</summary>
		/// <param name="other">比較対象</param>
		/// <returns>現在値の方が大きければ真</returns>
		public bool IsEnoughOf(ExchangeResource other) {
			// Both components must cover the requirement, so a surplus in one does not make up for
			// a shortfall in the other.
			return cardScore.IsEnoughOf(other.cardScore) && bondsEvidence.IsEnoughOf(other.bondsEvidence);
		}

		/// <summary>2つの値をそれぞれ加算する</summary>
		/// <param name="l">左辺値</param>
		/// <param name="r">右辺値</param>
		/// <returns>2つの値の和</returns>
		public static ExchangeResource operator +(ExchangeResource l, ExchangeResource r) {
			return new ExchangeResource {
				cardScore = l.cardScore + r.cardScore,
				bondsEvidence = l.bondsEvidence + r.bondsEvidence
			};
		}

		/// <summary>2つの値をそれぞれ減算する</summary>
		/// <param name="l">左辺値</param>
		/// <param name="r">右辺値</param>
		/// <returns>2つの値の差</returns>
		public static ExchangeResource operator -(ExchangeResource l, ExchangeResource r) {
			return new ExchangeResource {
				cardScore = l.cardScore - r.cardScore,
				bondsEvidence = l.bondsEvidence - r.bondsEvidence
			};
		}
	}
}
