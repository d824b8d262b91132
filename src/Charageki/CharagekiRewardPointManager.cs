using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SuccessCardGameEntities = Minerel.SuccessCardGame;
using Minerel.GUI;

namespace Minerel.Charageki
{
	/// <summary>
	/// ラストトラック報酬ポイントの管理クラス
	/// </summary>
	public class CharagekiRewardPointManager : MonoBehaviour
	{
		/// <summary>
		/// 演出遅延.
		/// </summary>
		const float ReadyDelay = 1.6f;

		/// <summary>
		/// 演出遅延.
		/// </summary>
		const float CompletedDelay = 1.6f;

		/// <summary>
		/// 報酬レバーの数.
		/// </summary>
		const int ControllerMax = 3;

		/// <summary>
		/// ステータスのキー　power　力
		/// </summary>
		const string KeyOfImagePower = "power";

		/// <summary>
		/// ステータスのキー　speed　走
		/// </summary>
		const string KeyOfImageSpeed = "speed";

		/// <summary>
		/// ステータスのキー　technique　技
		/// </summary>
		const string KeyOfImageTechnique = "technique";

		/// <summary>
		/// プロローグオブジェクト
		/// </summary>
		[SerializeField]
		GameObject objectPrologue = null;

		/// <summary>
		/// ステータスレバー　パワー
		/// </summary>
		[SerializeField]
		CharagekiRewardPointController pointControllerPower = null;

		/// <summary>
		/// ステータスレバー　スピード
		/// </summary>
		[SerializeField]
		CharagekiRewardPointController pointControllerSpeed = null;

		/// <summary>
		/// ステータスレバー　テクニック
		/// </summary>
		[SerializeField]
		CharagekiRewardPointController pointControllerTechnique = null;

		/// <summary>
		/// スキップボタン
		/// </summary>
		[SerializeField]
		Button pointSkip = null;


		/// <summary>
		/// Set by Show and cleared after its single call in GotoNext, so a second tap in End state
		/// cannot invoke it again.
		/// </summary>
		Action onFinish = null;

		/// <summary>
		/// レバー終了回数
		/// </summary>
		int finishCounter = 0;

		/// <summary>
		/// 現在のスコア
		/// </summary>
		SuccessCardGameEntities.SuccessCardScore currentScore;

		/// <summary>
		/// 報酬スコア
		/// </summary>
		SuccessCardGameEntities.SuccessCardScore rewardScore;

		/// <summary>
		/// 演出遅延.
		/// </summary>
		Coroutine readyCoroutine = null;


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
		/// <summary>
		/// Taps act only in Playing (skip) and ReadyToNext (continue); BeforeNext and End ignore
		/// them.
		/// </summary>
		State state;


		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			state = State.Playing;

			//Right buttonのタッチイベントを追加
			pointSkip.OnOneClick(() =>
			{
				// スキップする
				if (state == State.Playing)
				{
					// Skip moves straight to the final frame and then waits CompletedDelay before
					// a tap may continue.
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
			objectPrologue.SetActive(false);
			pointControllerPower.Hide();
			pointControllerSpeed.Hide();
			pointControllerTechnique.Hide();
			pointSkip.gameObject.SetActive(false);
		}

		/// <summary>
		/// 最終画面までスキップする
		/// </summary>
		void SkipToLastScreen()
		{
			// readyCoroutine is set to null as soon as StartAnimation begins, so this only stops a
			// coroutine that has not run its first step; a running delay is not stopped here.
			if (readyCoroutine != null)
			{
				StopCoroutine(readyCoroutine);
			}

			// ポイントの最終画面を見せる
			objectPrologue.SetActive(true);
			pointControllerPower.SkipToLastFrame();
			pointControllerSpeed.SkipToLastFrame();
			pointControllerTechnique.SkipToLastFrame();

			// Finish runs here and again when the third controller reports, so ReadyToNext can be
			// reached by either path.
			Finish();
		}

		/// <summary>
		/// 次の演出に行く
		/// </summary>
		void GotoNext()
		{
			state = State.End;

			// Clearing onFinish after the call ensures HideAll and the callback run once per Show.
			if (onFinish != null)
			{
				HideAll();
				onFinish();
				onFinish = null;
			}
		}

		/// <summary>
		/// 演出の開始
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="reward">Reward.</param>
		/// <param name="onFinishDelegate">On finish delegate.</param>
		public void Show(SuccessCardGameEntities.SuccessCardScore current, SuccessCardGameEntities.SuccessCardScore reward, Action onFinishDelegate)
		{
			currentScore = current;
			rewardScore = reward;

			// 表示に値しない場合はすぐに演出を終了
			if (!rewardScore.Exists())
			{
				// With no reward the skip button stays hidden and state is not changed, so no tap
				// handling follows.
				onFinishDelegate();
				return;
			}

			// Reset before the controllers are prepared so the three callbacks from this run reach
			// ControllerMax.
			finishCounter = 0;

			onFinish = onFinishDelegate;

			ShowPrologue();
			pointControllerPower.Prepare(currentScore.Power, rewardScore.Power);
			pointControllerSpeed.Prepare(currentScore.Speed, rewardScore.Speed);
			pointControllerTechnique.Prepare(currentScore.Technique, rewardScore.Technique);

			readyCoroutine = StartCoroutine(StartAnimation());

			pointSkip.gameObject.SetActive(true);
		}

		/// <summary>
		/// 演出の開始
		/// </summary>
		IEnumerator StartAnimation()
		{
			// Cleared before the delay, so after this point SkipToLastScreen cannot stop this
			// coroutine and Fire may still run after a skip.
			readyCoroutine = null;

			yield return new WaitForSeconds(ReadyDelay);

			pointControllerSpeed.Fire(OnFinishController);
			pointControllerTechnique.Fire(OnFinishController);
			pointControllerPower.Fire(OnFinishController);
		}

		/// <summary>
		/// コントローラが演出を終えた
		/// </summary>
		public void OnFinishController()
		{
			finishCounter++;
			// Uses >= so extra callbacks past three still count as finished; with three
			// controllers this is the third report.
			if (finishCounter >= ControllerMax)
			{
				state = State.BeforeNext;
				Finish();
			}
		}

		/// <summary>
		/// 演出の終了処理
		/// </summary>
		void Finish()
		{
			StartCoroutine(FinishMain());
		}

		/// <summary>
		/// 演出の終了処理
		/// </summary>
		IEnumerator FinishMain()
		{
			yield return new WaitForSeconds(CompletedDelay);

			state = State.ReadyToNext;
		}

		/// <summary>
		/// プロローグを表示
		/// </summary>
		void ShowPrologue()
		{
			objectPrologue.SetActive(true);
		}
	}
}
