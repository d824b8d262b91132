/*
 * Plays one reward treasure box animation. For a zero amount, Fire hides the box and reports
 * completion at once. Otherwise it adds the callback to the animation event component, sets the
 * count label and the rarity's lid and body sprites, and shows the box. SkipToLastFrame jumps the
 * running animation near its end and freezes it there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using SuccessCardGameEntities = Minerel.SuccessCardGame;

namespace Minerel.Charageki
{
	/// <summary>
	/// ラストトラック報酬宝箱のコントローラ
	/// </summary>
	public class CharagekiRewardTreasureBoxController : MonoBehaviour
	{
		/// <summary>
		/// 演出オブジェクト
		/// </summary>
		[SerializeField]
		GameObject objectTreasureBox = null;

		/// <summary>
		/// 上蓋画像
		/// </summary>
		[SerializeField]
		Image imageTop = null;

		/// <summary>
		/// 上蓋画像
		/// </summary>
		[SerializeField]
		Image imageTopAdd = null;

		/// <summary>
		/// 本体画像
		/// </summary>
		[SerializeField]
		Image imageBottom = null;

		/// <summary>
		/// 本体画像
		/// </summary>
		[SerializeField]
		Image imageBottomAdd = null;

		/// <summary>
		/// 枚数テキスト
		/// </summary>
		[SerializeField]
		Text textAmount = null;

		/// <summary>
		/// アニメーションイベントコンポーネント
		/// </summary>
		[SerializeField]
		CharagekiRewardTreasureBoxEvent eventComponent = null;

		/// <summary>
		/// 演出開始
		/// </summary>
		/// <param name="amount">枚数</param>
		/// <param name="rarity">レアリティ</param>
		/// <param name="onFinish">演出終了時</param>
		public void Fire(int amount, string rarity, Action onFinish = null)
		{
			// When onFinish is null the return is not reached, so a zero amount still falls
			// through to the setup below and the box is shown.
			if (amount == 0)
			{
				objectTreasureBox.SetActive(false);
				if (onFinish != null)
				{
					onFinish();
					return;
				}
			}

			// アニメーションイベントコンポーネントに、終了時コールバックを登録
			eventComponent.OnFinish += onFinish;

			SetAmount(amount);
			SetRarity(rarity);

			objectTreasureBox.SetActive(true);
		}

		/// <summary>
		/// 枚数設定
		/// </summary>
		/// <param name="value">枚数</param>
		void SetAmount(int value)
		{
			// A single box shows no count; any other value gets a multiplication sign, so 3
			// becomes "×3".
			if (value == 1)
			{
				textAmount.text = string.Empty;
				return;
			}

			textAmount.text = "\u00d7" + value.ToString();
		}

		/// <summary>
		/// 画像の設定
		/// </summary>
		/// <param name="rarity">レアリティ</param>
		void SetRarity(string rarity)
		{
			// アイコンアトラスから宝箱の画像を取得

			Sprite sprite = null;

			// top
			sprite = IconAtlasManager.I.GetTreasureBoxTop(rarity);
			// A missing lid sprite returns before the body sprites are set, which leaves the
			// earlier body sprites in place.
			if (sprite == null)
			{
				Debug.LogError("treasure box image top not found.[" + rarity + "]");
				return;
			}

			imageTop.sprite = sprite;
			imageTopAdd.sprite = sprite;

			// bottom
			sprite = IconAtlasManager.I.GetTreasureBoxBottom(rarity);
			if (sprite == null)
			{
				Debug.LogError("treasure box image bottom not found.[" + rarity + "]");
				return;
			}

			imageBottom.sprite = sprite;
			imageBottomAdd.sprite = sprite;
		}

		/// <summary>
		/// 非表示にする
		/// </summary>
		public void Hide()
		{
			objectTreasureBox.SetActive(false);
		}

		/// <summary>
		/// 最終フレームに飛ばす
		/// </summary>
		public void SkipToLastFrame()
		{
			// By default GetComponentInChildren skips inactive objects, so nothing happens while
			// the box is hidden.
			var animator = objectTreasureBox.GetComponentInChildren<Animator>();
			if (animator != null)
			{
				var state = animator.GetCurrentAnimatorStateInfo(0);
				var stateName = state.shortNameHash;
				// Restarts the current layer-0 state at 90% of its length, and speed 0 holds that
				// frame until the speed is changed.
				animator.Play(stateName, 0, 0.9f);
				animator.speed = 0;
			}
		}
	}
}
