/*
 * Cross-fades between two stacked UI images. Each new sprite or material goes onto the back image,
 * and the previous one is moved to the front image. The front image is then reset to opaque white
 * and its alpha is tweened to zero with DOTween, after which it is hidden. The first call skips
 * the fade. Flags record which materials are per-object instances, so that OnDestroy frees only
 * those.
 */
#pragma warning disable CS0168
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// 画像切り替え時のフェード演出をまとめたクラス
	/// </summary>
	public class ExchangeFadeImage : MonoBehaviour
	{
		[SerializeField]
		Image front;
		[SerializeField]
		Image back;
		[SerializeField]
		float fadeTime = 0.4f;	// フェードにかかる時間
		/// <summary>
		/// These flags travel with the materials as they move between the two images, so that
		/// OnDestroy knows which image holds an instanced material.
		/// </summary>
		bool instanceMaterialFront;	// インスタンス化したマテリアルかどうか
		bool instanceMaterialBack;	// インスタンス化したマテリアルかどうか
		/// <summary>
		/// Stays true until the first SetSprite or SetMaterial call, which has no earlier image to
		/// fade from.
		/// </summary>
		bool firstSet = true;

		public RectTransform RectTransformFront
		{
			get { return this.front.rectTransform; }
		}

		public RectTransform RectTransformBack
		{
			get { return this.back.rectTransform; }
		}

		/// <summary>
		/// 表示する画像を設定
		/// 前回表示していた画像はフェードアウトする
		/// </summary>
		/// <param name="targetSprite">目的の画像</param>
		public void SetSprite(Sprite targetSprite)
		{
			// 表示の再用意
			this.front.sprite = this.back.sprite;
			this.instanceMaterialFront = this.instanceMaterialBack;
			this.back.sprite = targetSprite;
			this.front.color = Color.white;

			// 演出
			this.front.gameObject.SetActive(true);
			DoFade();
		}

		/// <summary>
		/// 表示するマテリアルを設定
		/// 前回表示していた画像はフェードアウトする
		/// </summary>
		/// <param name="targetMaterial">目的のマテリアル</param>
		/// <param name="instanceMaterial">インスンタス化したマテリアルかどうか</param>
		public void SetMaterial(Material targetMaterial, bool instanceMaterial = false)
		{
			// 情報の更新
			this.front.material = this.back.material;
			// The front now holds the back's old material, so its instance flag moves with it
			// before the back flag is overwritten.
			this.instanceMaterialFront = this.instanceMaterialBack;
			this.back.material = targetMaterial;
			this.instanceMaterialBack = instanceMaterial;
			this.front.color = Color.white;

			// フェード表示
			this.front.gameObject.SetActive(true);
			DoFade();
		}

		void DoFade()
		{
			// On the first call the front shows nothing meaningful, so it is hidden at once and
			// the new back image appears without a fade.
			if (this.firstSet)
			{
				this.front.gameObject.SetActive(false);
				this.firstSet = false;
				return;
			}

			// Tweens only the alpha, from the 1 set by Color.white down to 0 over fadeTime. When
			// it finishes, the front is deactivated so that it no longer covers the back.
			DOTween.ToAlpha(() => this.front.color, color => this.front.color = color, 0.0f, this.fadeTime)
				.OnComplete(() => this.front.gameObject.SetActive(false));
		}

		/// <summary>
		/// Only instanced materials are destroyed. Materials that are not flagged are left alone.
		/// </summary>
		void OnDestroy()
		{
			if (this.instanceMaterialFront)
			{
				Destroy(this.front.material);
			}

			if (this.instanceMaterialBack)
			{
				Destroy(this.back.material);
			}
		}
	}
}
