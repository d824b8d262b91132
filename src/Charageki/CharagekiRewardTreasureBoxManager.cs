using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using SuccessCardGameEntities = Minerel.SuccessCardGame;

namespace Minerel.Charageki
{
	/// <summary>
	/// ラストトラック報酬宝箱の管理クラス
	/// </summary>
	public class CharagekiRewardTreasureBoxManager : MonoBehaviour
	{
		/// <summary>
		/// スキップ後の終了待ち
		/// </summary>
		const float AfterSkipWait = 1.6f;

		/// <summary>
		/// 報酬宝箱の数
		/// </summary>
		const int ControllerMax = 3;

		/// <summary>
		/// 報酬宝箱キー　ブロンズ
		/// </summary>
		const string KeyOfImageBronze = "Bronze";

		/// <summary>
		/// 報酬宝箱キー　シルバー
		/// </summary>
		const string KeyOfImageSilver = "Silver";

		/// <summary>
		/// 報酬宝箱キー　ゴールド
		/// </summary>
		const string KeyOfImageGold = "Gold";

		/// <summary>
		/// ブロンズ報酬宝箱
		/// </summary>
		[SerializeField]
		CharagekiRewardTreasureBoxController treasureBoxControllerBronze = null;

		/// <summary>
		/// シルバー報酬宝箱
		/// </summary>
		[SerializeField]
		CharagekiRewardTreasureBoxController treasureBoxControllerSilver = null;

		/// <summary>
		/// ゴールド報酬宝箱
		/// </summary>
		[SerializeField]
		CharagekiRewardTreasureBoxController treasureBoxControllerGold = null;

		/// <summary>
		/// スキップボタン
		/// </summary>
		[SerializeField]
		Button treasureBoxSkip = null;


		/// <summary>
		/// Called at most once per Show; GotoNext clears it after use.
		/// </summary>
		Action onFinish = null;


		/// <summary>
		/// 演出終了回数
		/// </summary>
		int finishCounter = 0;

		/// <summary>
		/// タップの許可
		/// </summary>
		enum State
		{
			/// <summary>
			/// プレイ中
			/// </summary>
			Playing,
			/// <summary>
			/// 次の状態への遷移前.
			/// </summary>
			BeforeNext,
			/// <summary>
			/// 次の状態へのｋ連移可能.
			/// </summary>
			ReadyToNext,
			/// <summary>
			/// タップ禁止
			/// </summary>
			End,
		}
		State state;


		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			state = State.Playing;

			//スキップボタンのタッチイベントを追加
			treasureBoxSkip.OnOneClick(() =>
			{
				// スキップする
				if (state == State.Playing)
				{
					SkipToLastScreen();
				}
				else if (state == State.ReadyToNext)
				{
					GotoNext();
				}
			});
		}


		/// <summary>
		/// すべて非表示にする
		/// </summary>
		public void HideAll()
		{
			treasureBoxControllerBronze.Hide();
			treasureBoxControllerSilver.Hide();
			treasureBoxControllerGold.Hide();
			treasureBoxSkip.gameObject.SetActive(false);
		}

		/// <summary>
		/// 最終画面までスキップする
		/// </summary>
		void SkipToLastScreen()
		{
			// 宝箱の最終画面を見せる
			treasureBoxControllerBronze.SkipToLastFrame();
			// All three are frozen regardless of amount; hidden boxes have no active Animator, so
			// they are skipped.
			treasureBoxControllerSilver.SkipToLastFrame();
			treasureBoxControllerGold.SkipToLastFrame();

			// スキップしてからくらいの間隔を作る
			StartCoroutine(Skip2Finish());
		}

		/// <summary>
		/// 次の演出に行く
		/// </summary>
		void GotoNext()
		{
			state = State.End;

			if (onFinish != null)
			{
				HideAll();
				onFinish();
				onFinish = null;
			}
		}

		/// <summary>
		/// 演出開始
		/// </summary>
		/// <param name="treasure">報酬データ</param>
		/// <param name="onFinishDelegate">演出終了時のデリゲート</param>
		public void Show(SuccessCardGameEntities.SuccessTreasureBox treasure, Action onFinishDelegate)
		{
			finishCounter = 0;

			onFinish = onFinishDelegate;

			// A box with amount 0 reports finished right away, so the counter can reach three
			// before any animation ends.
			treasureBoxControllerBronze.Fire(treasure.Bronze, KeyOfImageBronze, OnFinishController);
			treasureBoxControllerSilver.Fire(treasure.Silver, KeyOfImageSilver, OnFinishController);
			treasureBoxControllerGold.Fire(treasure.Gold, KeyOfImageGold, OnFinishController);

			treasureBoxSkip.gameObject.SetActive(true);
		}

		/// <summary>
		/// コントローラー終了時
		/// </summary>
		public void OnFinishController()
		{
			// Three reports move the state to ReadyToNext straight away, with no delay as in the
			// point manager.
			finishCounter++;
			if (finishCounter >= ControllerMax)
			{
				state = State.BeforeNext;
				Finish();
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		void Finish()
		{
			// Both the skip path and the finished-count path end here.
			state = State.ReadyToNext;
		}

		/// <summary>
		/// スキップ後の終了処理
		/// </summary>
		IEnumerator Skip2Finish()
		{
			// Taps are ignored during the AfterSkipWait pause so a quick second tap does not
			// continue at once.
			state = State.BeforeNext;

			yield return new WaitForSeconds(AfterSkipWait);

			Finish();
		}
	}
}
