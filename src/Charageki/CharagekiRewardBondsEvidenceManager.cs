/*
 * Plays the bonds-evidence reward as a prologue, three per-kind displays and an epilogue, and
 * reports completion through the callback given to Show. The prologue event calls
 * OnStartMainAnimation, which fires the power, speed and technique controllers and starts a
 * two-second epilogue timer. Once all three controllers have called OnFinishController, the state
 * becomes ReadyToNext. The skip button drives the state: while Playing it jumps every part to its
 * final frame and reaches ReadyToNext after AfterSkipWait seconds; in ReadyToNext it calls
 * GotoNext, which hides everything and calls the callback.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using System;

namespace Minerel.Charageki
{
	public class CharagekiRewardBondsEvidenceManager : MonoBehaviour
	{
		enum State
		{
			Playing,
			BeforeNext,
			ReadyToNext,
			End,
		}

		const float AfterSkipWait = 1.6f;

		const float EpilogueDelay = 2f;

		const int ControllerMax = 3;

		const string KeyOfImagePower = "power";

		const string KeyOfImageSpeed = "speed";

		const string KeyOfImageTechnique = "technique";

		[SerializeField] GameObject objectPrologue = null;

		[SerializeField] CharagekiRewardBondsEvidenceController bondsControllerPower = null;
		[SerializeField] CharagekiRewardBondsEvidenceController bondsControllerSpeed = null;
		[SerializeField] CharagekiRewardBondsEvidenceController bondsControllerTechnique = null;

		[SerializeField] GameObject objectEpilogue = null;

		[SerializeField] Button bondsSkip = null;

		[SerializeField] CharagekiRewardBondsEvidenceEvent eventComponentAtPrologue = null;

		Action onFinish = null;

		int finishCounter = 0;

		SuccessCardGame.SuccessBondsEvidence bondsEvidence;

		IDisposable observerEpilogue = null;

		/// <summary>
		/// Playing accepts a skip and ReadyToNext accepts advancing; BeforeNext and End ignore the
		/// button.
		/// </summary>
		State state = State.Playing;

		void Awake()
		{
			state = State.Playing;
			observerEpilogue = null;
			bondsSkip.OnOneClick(() =>
			{
				if (state == State.Playing)
				{
					SkipToLastScreen();
					return;
				}
				if (state == State.ReadyToNext)
				{
					GotoNext();
				}
			});
		}

		public void HideAll()
		{
			objectPrologue.SetActive(false);
			bondsControllerPower.Hide();
			bondsControllerSpeed.Hide();
			bondsControllerTechnique.Hide();
			objectEpilogue.SetActive(false);
			bondsSkip.gameObject.SetActive(false);
		}

		void SkipToLastScreen()
		{
			objectPrologue.SetActive(false);
			bondsControllerPower.SkipToLastFrame(bondsEvidence.Power, KeyOfImagePower);
			bondsControllerSpeed.SkipToLastFrame(bondsEvidence.Speed, KeyOfImageSpeed);
			bondsControllerTechnique.SkipToLastFrame(bondsEvidence.Technique, KeyOfImageTechnique);
			// Cancelling the pending epilogue timer stops it from reactivating the epilogue after
			// it has been frozen below.
			if (observerEpilogue != null)
			{
				observerEpilogue.Dispose();
				observerEpilogue = null;
			}
			SkipEpilogueToLastFrame();
			// BeforeNext blocks further presses until the timer moves to ReadyToNext. AddTo(this)
			// ties the subscription to this component's lifetime.
			state = State.BeforeNext;
			Observable.Timer(TimeSpan.FromSeconds(AfterSkipWait)).Subscribe(delegate (long _)
			{
				Finish();
			}).AddTo(this);
		}

		void GotoNext()
		{
			state = State.End;
			// Clearing onFinish after the call makes a second GotoNext do nothing but set End.
			if (onFinish != null)
			{
				HideAll();
				onFinish();
				onFinish = null;
			}
		}

		public void Show(SuccessCardGame.SuccessBondsEvidence bonds, Action onFinishDelegate)
		{
			bondsEvidence = bonds;
			// With nothing to show, the callback runs at once and no state is touched.
			if (!bondsEvidence.Exists())
			{
				onFinishDelegate();
				return;
			}
			finishCounter = 0;
			onFinish = onFinishDelegate;
			eventComponentAtPrologue.OnStartBodyAnimation += OnStartMainAnimation;
			ShowPrologue();
			bondsSkip.gameObject.SetActive(true);
		}

		public void OnFinishController()
		{
			// A controller with amount zero calls back immediately from Fire, so it still counts.
			// With power 2, speed 0 and technique 1, the count reaches 3 once the other two
			// report.
			int finishedCount = finishCounter + 1;
			finishCounter = finishedCount;
			if (finishedCount >= ControllerMax)
			{
				state = State.BeforeNext;
				Finish();
			}
		}

		public void OnStartMainAnimation()
		{
			ShowMain();
		}

		void Finish()
		{
			state = State.ReadyToNext;
		}

		void ShowPrologue()
		{
			objectPrologue.SetActive(true);
		}

		void ShowMain()
		{
			bondsControllerPower.Fire(bondsEvidence.Power, KeyOfImagePower, OnFinishController);
			bondsControllerSpeed.Fire(bondsEvidence.Speed, KeyOfImageSpeed, OnFinishController);
			bondsControllerTechnique.Fire(bondsEvidence.Technique, KeyOfImageTechnique, OnFinishController);
			observerEpilogue = Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(delegate (long _)
			{
				ShowEpilogue();
			}).AddTo(this);
		}

		void ShowEpilogue()
		{
			objectEpilogue.SetActive(true);
		}

		void SkipEpilogueToLastFrame()
		{
			objectEpilogue.SetActive(true);
			Animator componentInChildren = objectEpilogue.GetComponentInChildren<Animator>();
			if (componentInChildren != null)
			{
				AnimatorStateInfo currentAnimatorStateInfo = componentInChildren.GetCurrentAnimatorStateInfo(0);
				int shortNameHash = currentAnimatorStateInfo.shortNameHash;
				componentInChildren.Play(shortNameHash, 0, 0.99f);
				componentInChildren.speed = 0f;
			}
		}
	}
}
