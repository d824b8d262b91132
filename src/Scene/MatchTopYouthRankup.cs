/*
 * Shows a column of youth rank numbers and plays or skips a rank-up animation. A PlayerPrefs int,
 * nonzero while a rank-up is pending, controls both. Start runs Initialize, which fills the texts
 * (starting one rank lower when the flag is set) and then clears the flag. AnimateYouthRankup
 * plays the animation only while the flag is still nonzero, so it must run before Start clears it.
 * Otherwise, after an earlier play on this instance, it jumps the animation to its end. OnDisable
 * stops the animator and marks the state as skipped, so PlaySeWithSkipping stays silent.
 */
using System.Collections.Generic;
using Minerel.Match;
using Minerel.Manager;
using static Minerel.Manager.Player;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class MatchTopYouthRankup : MonoBehaviour
	{
		private const string KeyYouthRankup = "Match.YouthRankup";

		[SerializeField] private List<Text> textYouthRanks;

		private bool isYouthRankuped;
		private bool isSkiped;

		/// <summary>
		/// ユーザーが最後に見た youthRank を取得する
		/// </summary>
		public static int GetYouthRankuped()
		{
			// GetInt returns 0 for an absent key, which means no pending rank-up.
			return PlayerPrefs.GetInt(KeyYouthRankup);
		}

		/// <summary>
		/// ユーザーが最後に見た youthRank を保存する
		/// </summary>
		public static void SetYouthRankuped(int value)
		{
			PlayerPrefs.SetInt(KeyYouthRankup, value);
			PlayerPrefs.Save();
		}

		private void OnDisable()
        {
			// ばら撒いている Animator を止める
			var animator = this.GetComponentInChildren<Animator>();
			if (animator == null)
			{
				Debug.LogError("[MatchTopView.OnDisable] animator is null");
			}
			else
			{
				animator.enabled = false;
			}
			this.isSkiped = true;
		}

		private void Start()
		{
			Initialize();
		}

		private void Initialize()
		{
			if (textYouthRanks != null)
			{
				// ランクをそのまま出力していく
				var currentYouthRank = User.Get.user.youthRank;
				var addedYouthRank = -1;
				var up = false;
				// ユーザーが見たアニメーションを管理する
				if (GetYouthRankuped() != 0)
				{
					// ユーザーが最後に見たランクを削除
					// （削除しても問題がないとの回答）
					SetYouthRankuped(0);
					up = true;
				}
				// With begin = 1 the list starts at the previous rank. For example, rank 5 over
				// three texts gives 3, 4, 5 when up, and 4, 5, 6 otherwise.
				var begin = (up == true) ? 1 : 0;

				foreach (Text text in textYouthRanks)
				{
					bool needSetupText = true;
					// 今のランクが最後から1つ前なら
					if (currentYouthRank <= 1 + begin)
					{
						if (addedYouthRank <= -1)
						{
							// 最後の1つ前の欄は空白にしておく
							text.text = string.Empty;
							needSetupText = false;
						}
					}
					else
					{
						// When the next rank is the last one, slots from index 1 + begin onward
						// are blanked. For example, rank 5 without up shows 4, 5 and an empty
						// slot.
						if (IsNextYouthRankMax() == true)
						{
							if (1 + begin <= addedYouthRank)
							{
								// 最後のランクは空白にしておく
								text.text = string.Empty;
								needSetupText = false;
							}
						}
					}

					if (needSetupText == true)
					{
						text.text = (currentYouthRank - begin + addedYouthRank).ToString();
					}
					addedYouthRank++;
				}
			}
		}

		private bool IsNextYouthRankMax()
		{
			var youthRankConfig = MatchCommon.GetCurrentYouthRankConfig(User.Get.user);
			if (youthRankConfig == null)
			{
				Debug.LogError("[MatchTopYouthRankup.GetNextYouthRank] youth rank config not found.");
				return true;
			}
			if (youthRankConfig.promotionBattleId == 0)
			{
				return true;
			}

			return false;
		}

		// アニメーション終了時にSEが再生されなくなるのを防ぐ
		public void PlaySeWithSkipping(string id)
		{
			// isSkiped is cleared by AnimateYouthRankup and set by OnDisable, so sounds play only
			// during a live animation.
			if (this.isSkiped == false)
			{
				AudioManager.I.PlaySe(id);
			}
		}

		/// <summary>
		/// 演出
		/// </summary>
		public void AnimateYouthRankup()
		{
			// 演出を再生させるかどうかは、 GetYouthRankuped で管理する
			// GetYouthRankuped が0の時 =再生させない
			// GetYouthRankuped が0以外の時 =再生させる
			// そのため、ユーザーが昇格することを最後に見た時 =昇格が完了しているという状態を保たなくてはならない
			if (GetYouthRankuped() != 0)
			{
				var animator = this.GetComponentInChildren<Animator>();
				if (animator == null)
				{
					Debug.LogError("[MatchTopView.AnimateYouthRankup] animator is null");
					return;
				}

				// 通常通りアニメーションさせる
				animator.speed = 1f;

				// プレハブ上で表示させる
				animator.enabled = true;

				this.isYouthRankuped = true;
				this.isSkiped = false;
			}
			else
			{
				// ユーザーが昇格した状態
				// 戦績転画面を開いて演出例見て、その後に sceneChangerWrapper のパスからトップ画面を開いたとき
				// アニメーション演出はいらない
				if (this.isYouthRankuped == true)
				{
					var animator = this.GetComponentInChildren<Animator>();
					if (animator == null)
					{
						Debug.LogError("[MatchTopView.AnimateYouthRankup] animator is null");
						return;
					}

					// プレハブ上で表示させる
					animator.enabled = true;

					// アニメーションを最後まで飛ばす
					var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
					var hash = stateInfo.shortNameHash;
					animator.Play(hash, 0, 1f);
					animator.speed = 1000f;
				}
				// 上記以外の場合は無いはず
			}
		}
	}
}
