/*
 * Shows one kind of bonds-evidence reward. Fire fills in the count text and the kind's sprite,
 * activates the display and hands the finish callback to the event component, or calls the
 * callback at once when the amount is zero. SkipToLastFrame builds the same display without a
 * callback and freezes the Animator found under the display object near the end of its current
 * state. After that, Update keeps the particle object switched off.
 */
using System;
using Minerel.GUI;
using UnityEngine;
using Minerel.Manager;
using UnityEngine.UI;

namespace Minerel.Charageki
{
	public class CharagekiRewardBondsEvidenceController : MonoBehaviour
	{
		[SerializeField] GameObject objectBondsEvidence = null;
		[SerializeField] Image[] imagesBody = null;
		[SerializeField] Text textAmount = null;
		[SerializeField] CharagekiRewardBondsEvidenceEvent eventComponent = null;
		[SerializeField] ParticleSystem killTargetByForceAtSkipping = null;

		/// <summary>
		/// Set only when a skip has frozen the Animator; nothing here clears it.
		/// </summary>
		bool isSkipping = false;

		void Update()
		{
			if (isSkipping && killTargetByForceAtSkipping.gameObject.activeSelf)
			{
				killTargetByForceAtSkipping.gameObject.SetActive(false);
			}
		}

		public void Fire(int amount, string kind, Action onFinish = null)
		{
			if (amount == 0)
			{
				objectBondsEvidence.SetActive(false);
				onFinish?.Invoke();
				return;
			}
			eventComponent.OnFinish += onFinish;
			SetAmount(amount);
			SetKind(kind);
			objectBondsEvidence.SetActive(true);
		}

		void SetAmount(int value)
		{
			// A count of one shows no text, while 3 shows "×3".
			if (value == 1)
			{
				textAmount.text = string.Empty;
				return;
			}
			textAmount.text = "×" + value.ToString();
		}

		void SetKind(string kind)
		{
			Sprite sprite = IconAtlasManager.I.GetBondsEvidence(kind);
			// When there is no sprite for the kind, the images keep whatever sprite they already
			// had.
			if (sprite == null)
			{
				Debug.LogError("bonds evidence image not found.[" + kind + "]");
				return;
			}
			foreach (Image image in imagesBody)
			{
				image.sprite = sprite;
			}
		}

		public void Hide()
		{
			objectBondsEvidence.SetActive(false);
		}

		public void SkipToLastFrame(int amount, string kind)
		{
			if (amount == 0)
			{
				objectBondsEvidence.SetActive(false);
				return;
			}
			SetAmount(amount);
			SetKind(kind);
			objectBondsEvidence.SetActive(true);
			Animator componentInChildren = objectBondsEvidence.GetComponentInChildren<Animator>();
			if (componentInChildren != null)
			{
				AnimatorStateInfo currentAnimatorStateInfo = componentInChildren.GetCurrentAnimatorStateInfo(0);
				int shortNameHash = currentAnimatorStateInfo.shortNameHash;
				componentInChildren.Play(shortNameHash, 0, 0.9f);
				componentInChildren.speed = 0f;
				isSkipping = true;
			}
		}
	}
}
