/*
 * Plays the gacha reveal: an intro prefab, then one result prefab per character in list order. A
 * coroutine drives the sequence by polling a state field each frame. The state advances both from
 * animation events raised by the prefabs and from full-screen taps, which DoNext interprets per
 * state; the coroutine itself only waits for DoneIntro and DoneResult. Each result prefab is torn
 * down and unused assets unloaded before the next, and onComplete runs after the last.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Scene
{
	public class GachaAnimation : MonoBehaviour
	{
		public class Argument
		{
			public List<Model.Character> characters;
			public System.Action onComplete;
		}

		private enum AnimationState
		{
			Start,
			PlayingIntroRun,
			PlayingIntroStep,
			DoneIntro,
			PlayingCharaApper,
			PlayingMonologText,
			PlayingCardApper,
			DoneResult
		}

		private const string introAnimationPath = "AnimationPrefabs/Scout/Pre_Scout_GachaIntroAnimation";
		private const string resultAnimationPath = "AnimationPrefabs/Scout/Pre_Scout_GachaResultAnimation";

		private AnimationState state = AnimationState.Start;

		private ScoutGachaIntroAnimation scoutIntro;
		private ScoutGachaResultAnimation scoutResult;

		[SerializeField]
		private Button fullScreenButton;

		[SerializeField]
		private double waitTap = 0.4;

		/// <summary>
		/// Step-up number derived from the highest-rarity character; it decides at which intro
		/// event the intro is forced onward.
		/// </summary>
		private int pattern;
		private int currentCharacterRarity;
		private bool isDoneAnimation;

		/// <summary>
		/// A tap during the intro run ends the intro. A tap during the character appearance skips
		/// the result animation and moves to the monolog for SR or higher, otherwise to the card.
		/// The card state finishes only after the result animation has sent Done. Other states
		/// ignore taps.
		/// </summary>
		private void DoNext()
		{
			switch (this.state)
			{
				case AnimationState.PlayingIntroRun:
					this.state = AnimationState.DoneIntro;
					break;
				case AnimationState.PlayingCharaApper:
					if (this.scoutResult != null)
					{
						this.scoutResult.Skip();
					}
					this.state = this.GetIsUpperSr ? AnimationState.PlayingMonologText : AnimationState.PlayingCardApper;
					break;
				case AnimationState.PlayingMonologText:
					this.state = AnimationState.PlayingCardApper;
					break;
				case AnimationState.PlayingCardApper:
					if (this.isDoneAnimation)
					{
						this.state = AnimationState.DoneResult;
					}
					break;
				default:
					break;
			}
		}

		public void SceneStart(Argument arg)
		{
			// ThrottleFirst passes the first tap and drops any within waitTap seconds after it, so
			// one quick double tap cannot advance two states.
			this.fullScreenButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(waitTap)).Subscribe(_ =>
			{
				DoNext();
			});

			AudioManager.I.StopSe();
			AudioManager.I.StopVoice();

			// An empty character list makes First throw here.
			pattern = GachaStepUp.I.GetStepUpNum((int)arg.characters.OrderByDescending(a => a.Rarity).First().Rarity);

			StartCoroutine(AnimationSequence(arg));
		}

		private void OnEventIntroAnimation(string actionState)
		{
			// Pattern 2 forces the intro to its step at step3, and pattern 3 at step4; other
			// patterns let the intro play until Done.
			if (actionState == "step1" || actionState == "step2")
			{
				return;
			}
			else if (actionState == "step3" && pattern == 2)
			{
				IntroToStep();
			}
			else if (actionState == "step4" && pattern == 3)
			{
				IntroToStep();
			}
			else if (actionState == "Done")
			{
				this.state = AnimationState.DoneIntro;
			}
		}

		private void IntroToStep()
		{
			if (this.scoutIntro != null)
			{
				this.scoutIntro.ToStepForce();
			}
		}

		private void OnEventResultAnimation(string actionState)
		{
			// The end of the appearance moves straight to the card state from whatever the current
			// state is. Done only sets the flag; a tap still has to finish the card.
			if (actionState == "charaAppearDone")
			{
				this.state = AnimationState.PlayingCardApper;
			}

			if (actionState == "Done")
			{
				this.isDoneAnimation = true;
			}
		}

		private GameObject LoadAnimation(string path, System.Action<string> OnEventAction)
		{
			// Each call also replaces scoutResult with the loaded prefab's result component, or
			// null if it has none, including when loading the intro.
			var obj = Instantiate(ResourceManager.I.LoadObject<GameObject>(path), null, false);
			var animationEvent = obj.GetComponentInChildren<AnimationEventOnAction>();
			animationEvent.OnEvent = OnEventAction;
			this.scoutResult = obj.GetComponentInChildren<ScoutGachaResultAnimation>();
			return obj;
		}

		private IEnumerator AnimationSequence(Argument arg)
		{
			this.fullScreenButton.gameObject.SetActive(true);
			// Play intro.
			var introGb = LoadAnimation(introAnimationPath, this.OnEventIntroAnimation);
			this.scoutIntro = introGb.GetComponent<ScoutGachaIntroAnimation>();
			// One frame passes between instantiating and activating the intro.
			yield return null;
			introGb.SetActive(true);
			this.state = AnimationState.PlayingIntroRun;
			while (this.state != AnimationState.DoneIntro)
			{
				yield return null;
			}
			// One more frame passes after DoneIntro before the intro is destroyed.
			yield return null;
			Destroy(introGb);

			AudioManager.I.PlayVoiceProfile(1, "voice_904", false);

			foreach (var chara in arg.characters)
			{
				var resultGb = LoadAnimation(resultAnimationPath, this.OnEventResultAnimation);
				// The flag, rarity and state are reset before activation, so events and taps for
				// this character start from the appearance state.
				this.isDoneAnimation = false;
				this.currentCharacterRarity = (int)chara.Rarity;
				this.state = AnimationState.PlayingCharaApper;

				resultGb.SetActive(true);
				// Play result.
				scoutResult.SetCharacter(chara);
				// The result camera is enabled one frame after the character is set.
				yield return null;
				var resultCamera = this.scoutResult.gameObject.GetComponentInChildren<Camera>();
				resultCamera.enabled = true;
				while (this.state != AnimationState.DoneResult)
				{
					yield return null;
				}

				// Teardown hides the groups, frees the two materials SetCharacter created, stops
				// audio, disables the camera, destroys the prefab and unloads unused assets.
				resultGb.SetActive(false);
				this.scoutResult.InitHide();
				this.scoutResult.DestroyMaterials();

				AudioManager.I.StopSe();
				AudioManager.I.StopVoice();

				resultCamera.enabled = false;
				Destroy(resultGb);
				Resources.UnloadUnusedAssets();
			}

			this.fullScreenButton.gameObject.SetActive(false);

			arg.onComplete();
		}

		private bool GetIsUpperSr
		{
			get
			{
				return this.currentCharacterRarity >= (int)RarityEnum.SR;
			}
		}
	}
}
