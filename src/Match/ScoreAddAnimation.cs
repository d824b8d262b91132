/*
 * Shows a score rising by one or more runs with digit sprites. ScoreAddAnimation stores the before
 * and after scores in Initialize, points three ScoreImage displays at white or gold digit sprites
 * and shows the first new total on each, then in Start sets the add2 to add4 animator flags from
 * the difference. SetNext advances the gold pair by one run. ScoreImage draws a score from 0 to 99
 * with one digit image or a pair.
 */
using UnityEngine;
using UnityEngine.UI;

using Minerel.Asset;

namespace Minerel.Match
{
	public class ScoreAddAnimation : MonoBehaviour
	{
		[SerializeField] private Animator animator = null;

		private int beforeScore;
		private int afterScore;

		[SerializeField] private ScoreImage initialScore;				// 白で加点される
		[SerializeField] private ScoreImage additionalBeforeScore;		// 加点される前の得点
		[SerializeField] private ScoreImage additionalAfterScore;		// 加点された後の得点
		private int count = 0;

		[SerializeField] private Sprite[] whiteScoreSprites = new Sprite[10];
		[SerializeField] private Sprite[] goldScoreSprites = new Sprite[10];

		private void Start()
		{
			this.count = 0;

			if (animator != null)
			{
				// Example: before 3 and after 6 differ by 3, setting add2 and add3 but not add4.
				// Start reads the stored scores, so Initialize must run before it.
				animator.SetBool("add2", 1 < (afterScore - beforeScore));
				animator.SetBool("add3", 2 < (afterScore - beforeScore));
				animator.SetBool("add4", 3 < (afterScore - beforeScore));
			}
			else
			{
				Debug.LogError("animator is null.");
			}
		}

		/// <summary>
		/// Each ScoreImage needs its sprites before SetScore, which is why Initialize is called on
		/// it first.
		/// </summary>
		public void Initialize(int before, int after)
		{
			this.count = 0;
			this.beforeScore = before;
			this.afterScore = after;

			if (initialScore != null)
			{
				this.initialScore.Initialize(whiteScoreSprites);
				this.initialScore.SetScore(this.beforeScore + 1);
			}
			else
			{
				Debug.LogError("initialScore is null.");
			}

			if (additionalBeforeScore != null)
			{
				this.additionalBeforeScore.Initialize(goldScoreSprites);
				this.additionalBeforeScore.SetScore(this.beforeScore + 1);
			}
			else
			{
				Debug.LogError("additionalBeforeScore is null.");
			}

			if (additionalAfterScore != null)
			{
				this.additionalAfterScore.Initialize(goldScoreSprites);
				this.additionalAfterScore.SetScore(this.beforeScore + 1);
			}
			else
			{
				Debug.LogError("additionalAfterScore is null.");
			}
		}

		private void SetNext()
		{
			this.count++;
			var before = this.beforeScore + this.count;
			// Example: with beforeScore 3, the first call shows 4 and 5, the second 5 and 6.
			var after = this.beforeScore + this.count + 1;

			if (additionalBeforeScore != null)
			{
				this.additionalBeforeScore.SetScore(before);
			}
			else
			{
				Debug.LogError("additionalBeforeScore is null.");
			}

			if (additionalAfterScore != null)
			{
				this.additionalAfterScore.SetScore(after);
			}
			else
			{
				Debug.LogError("additionalAfterScore is null.");
			}
		}
	}

	[System.Serializable]
	public class ScoreImage : MonoBehaviour
	{
		[SerializeField] private Image score1Digit = null;		// 得点が0-9 の時に 1 桁目に表示させる
		[SerializeField] private Image score2DigitFirst = null;	// 得点が10-99の時に 1 桁目に表示させるもの
		[SerializeField] private Image score2DigitSecond = null;	// 得点が10-99の時に 10 桁目に表示させるもの

		// 数字のスプライト
		private Sprite[] scoreSprites;

		public void Initialize(Sprite[] sprites)
		{
			this.scoreSprites = sprites;
		}

		public void SetScore(int score = 0)
		{
			this.Reset();

			// Reset has already hidden every digit, so a score below 0 or above 99 shows nothing.
			if (score < 0 || score > 99)
			{
				return;
			}

			// Example: 47 puts 7 on the ones image and 4 on the tens image, while the single-digit
			// image stays hidden.
			if (score < 10)
			{
				// スコアが一桁だった場合
				score1Digit.sprite = scoreSprites[score];
				score1Digit.enabled = true;
			}
			else
			{
				// スコアが二桁だった場合

				// １桁目
				score2DigitFirst.sprite = scoreSprites[score % 10];
				// 10桁目
				score2DigitSecond.sprite = scoreSprites[score / 10];

				score2DigitFirst.enabled = true;
				score2DigitSecond.enabled = true;
			}
		}
		
		/// <summary>
		/// Reads scoreSprites, so Initialize must have supplied them before any SetScore call.
		/// </summary>
		private void Reset()
		{
			// 起動時にリセット
			score1Digit.sprite = scoreSprites[0];
			score2DigitFirst.sprite = scoreSprites[0];
			score2DigitSecond.sprite = scoreSprites[0];

			// 表示がされていなかったらfalseに
			score1Digit.enabled = false;
			score2DigitFirst.enabled = false;
			score2DigitSecond.enabled = false;
		}
	}
}
