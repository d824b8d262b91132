/*
 * Plays the special practice start and clear sequences as coroutines. Each spawns an animation
 * prefab under this object, waits for it to play out, and pauses on a tap of the shared next
 * button. The button sets _goNext, and WaitForTap resets and consumes it. _first makes the deck
 * and member introduction play only on this component's first start call.
 */
using Minerel.Dialog;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardSpecialPracticeAnimator : MonoBehaviour
    {
        /// <summary>
        /// Names of animator triggers and states on the spawned prefabs. Finish is both the trigger
        /// for the Finish clear status and the end state the sequences wait for.
        /// </summary>
        private const string ClearParamaterName = "RankUp";
        private const string AllClearParamaterName = "Complete";
        private const string FinishParamaterName = "Finish";
        private const string ToNextParamaterName = "Ready";

        [SerializeField]
        private GameObject _entryAnimation;

        [SerializeField]
        private GameObject _spStartAnimation;

        [SerializeField]
        private GameObject _finishAnimation;

        [SerializeField]
        private Button _nextButton;

        private bool _goNext = false;
        private bool _first = true;

        private void Awake()
        {
            // The button only raises a flag; WaitForTap polls it, then resets it and hides the
            // button.
            _nextButton.OnOneClick(() =>
            {
                _goNext = true;
            });
        }

        /// <summary>
        /// Entry animation plays to its end and waits for a tap. On the first call only, the intro
        /// then shows the deck with the starting members, plus the supporter's captain when one is
        /// given.
        /// </summary>
        public IEnumerator PlaySpecialPracticeStartAnimation(List<SuccessPlanningCard> spDeckList, Supporter support = null)
        {
            var entryAnimation = _entryAnimation.InstantiateWith<SuccessCardAnimationController>(transform);
            // Sibling index 0 draws the spawned animation behind this object's other children,
            // such as the next button.
            entryAnimation.transform.SetSiblingIndex(0);
            entryAnimation.gameObject.SetActive(true);
            yield return new WaitUntil(() => entryAnimation.IsNomalizedTimeOver(1));

            yield return WaitForTap();

            Destroy(entryAnimation.gameObject);

            if (_first)
            {
                var startAnimation = _spStartAnimation.InstantiateWith<SuccessCardStartAnimationController>(transform);

                // The starting members' characters in order, with the supporter's captain appended
                // last; Init pairs this list with the deck cards by position.
                List<Character> order = Minerel.Manager.Player.Team.Get.order.GetStartingMembers().Select(c => c.Character).ToList();

                if (support != null)
                {
                    order.Add(support.captainCharacter);
                }

                startAnimation.Init(spDeckList, order);

                startAnimation.transform.SetSiblingIndex(0);
                startAnimation.gameObject.SetActive(true);

                yield return startAnimation.WaitForStateByName(FinishParamaterName);

                Destroy(startAnimation.gameObject);
                _first = false;
            }

            yield return null;
        }

		/// <summary>
		/// Finish animation first, then a cut-in chosen by clear status. The cut-in waits for Idle
		/// and a tap, then is triggered to Finish and destroyed.
		/// </summary>
		public IEnumerator PlaySpecialPracticeClearAnimation(ISpecialPractice practiceModel, SpecialPracticePartner.ClearStatus clearStatus)
		{
			var finishAnimation = _finishAnimation.InstantiateWith<SuccessCardAnimationController>(transform);
			finishAnimation.transform.SetSiblingIndex(0);
			finishAnimation.gameObject.SetActive(true);
			yield return new WaitUntil(() => finishAnimation.IsNomalizedTimeOver(1.0f));
			finishAnimation.gameObject.Destroy();

			var stateName = string.Empty;
			switch (clearStatus)
			{
			case SpecialPracticePartner.ClearStatus.Finish:
				stateName = FinishParamaterName;
				break;
			case SpecialPracticePartner.ClearStatus.Clear:
				stateName = ClearParamaterName;
				break;
			case SpecialPracticePartner.ClearStatus.AllCLear:
				stateName = AllClearParamaterName;
				break;
			// Any other status ends the sequence after the finish animation, with no cut-in.
			default:
				yield break;
			}
			var finishAnimationPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Success/Pre_Success_SuccessCutIn");
			var clearAnimation = finishAnimationPrefab.InstantiateWith<SpecialPracticeClearAnimationContoroller>(transform);

			if (clearAnimation == null)
			{
				yield break;
			}

			// Inactive children are included, so every voice player in the cut-in uses the
			// practice partner's profile id.
			var voisePlayers = clearAnimation.GetComponentsInChildren<SuccessSpecialPracticeVoicePlayer>(true);
			foreach (var voicePlayer in voisePlayers)
			{
				voicePlayer.OverrideProfileId(practiceModel.Model.characterProfileId);
			}

			clearAnimation.transform.SetSiblingIndex(0);
			clearAnimation.gameObject.SetActive(true);

			clearAnimation.SetPartner(practiceModel, clearStatus);

			clearAnimation.SetTrigger(stateName);
			yield return clearAnimation.WaitForStateByName("Idle");

			yield return WaitForTap();

			clearAnimation.SetTrigger(ToNextParamaterName);
			yield return clearAnimation.WaitForStateByName(FinishParamaterName);
			yield return new WaitUntil(() => clearAnimation.IsNomalizedTimeOver(1.0f));

			// Waits to the end of the frame before unloading the cut-in's sprites and destroying
			// it.
			yield return new WaitForEndOfFrame();
			GameObjectUtil.UnloadSpriteInGameObject(clearAnimation.gameObject);
			Destroy(clearAnimation.gameObject);
			yield return null;
		}

		/// <summary>
		/// _goNext is cleared before the button is shown, so a tap from an earlier wait does not
		/// count.
		/// </summary>
		private IEnumerator WaitForTap()
        {
            _goNext = false;
            _nextButton.gameObject.SetActive(true);

            yield return new WaitUntil(() => _goNext);

            _goNext = false;
            _nextButton.gameObject.SetActive(false);
            yield return null;
        }
    }
}
