/*
 * Loads a character's standing-image prefab under a 'before' locator, caches its body and face
 * parts, and shows the before face. An animation event named FaceSwitch, routed through
 * OnAnimationEvent, moves the image under the 'after' locator and swaps to the after face. Set
 * must run before that event, since the switch uses the cached image and face parts. The image is
 * destroyed together with this component.
 */
using UnityEngine;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Scene;

namespace Minerel.GUI
{
	public class WorryingStandingImageController : MonoBehaviour
	{
		/// <summary>
		/// The profile id is zero-padded to two digits; for example, id 5 gives
		/// "Episode/CharaPrefab/chara10500".
		/// </summary>
		private const string StandingImageTemplate = "Episode/CharaPrefab/chara1{0:D2}00";
		private const string ActivateBodyId = "body01";
		private const string DeActivateBodyId = "body02";
		private const string BeforeFaceId = "face003";
		private const string AfterFaceId = "face005";

		/// <summary>
		/// Maps each part name to the switch case in InitBodyParts that caches it and sets its
		/// starting visibility.
		/// </summary>
		private static readonly Dictionary<string, int> BodyPartsId2Int = new Dictionary<string, int>(4)
		{
			{ActivateBodyId, 0 },
			{DeActivateBodyId, 1 },
			{BeforeFaceId, 2 },
			{AfterFaceId, 3 },
		};

		[SerializeField] private Transform beforeCharacterLocator;
		[SerializeField] private Transform afterCharacterLocator;
		[SerializeField] private AnimationEventOnAction animationEvent;

		private GameObject standImage;
		private Transform activateBody;
		private Transform deactivateBody;
		private Transform beforeFace;
		private Transform afterFace;

		public void Set(int characterProfileId)
		{
			var prefPath = string.Format(StandingImageTemplate, characterProfileId);
			var standImageTemplate = ResourceManager.I.LoadObject<GameObject>(prefPath);
			if (standImageTemplate == null)
			{
				Debug.LogError("[WorryingStandingImageController] cannot load prefab res : " + characterProfileId);
				return;
			}

			// The clone is parented to the before locator, and the next lines place it at that
			// locator's origin on the UI layer.
			standImage = GameObjectUtil.Instantiate(standImageTemplate, beforeCharacterLocator, standImageTemplate.name);
			if (standImage == null)
			{
				Debug.LogError("[WorryingStandingImageController] cannot instanciate : " + characterProfileId);
				return;
			}

			standImage.SetActive(true);
			standImage.transform.localPosition = Vector3.zero;
			standImage.layer = LayerMask.NameToLayer("UI");

			if (animationEvent != null)
			{
				// Assignment replaces any handler already set on the event component, so only this
				// instance receives its events.
				animationEvent.OnEvent = OnAnimationEvent;
			}

			InitBodyParts(standImage);
			ShowBeforeFace();
		}

		/// <summary>
		/// Characterのinstanceから、身体の各パーツのtransformを探す
		/// 複数の表情の差し替えで、GameObject探索という負荷の高い処理を繰り返さないための措置
		/// </summary>
		/// <param name="characterInstance"></param>
		private void InitBodyParts(GameObject characterInstance)
		{
			if (characterInstance == null)
			{
				return;
			}

			// Passing true includes inactive children, and the result also contains the root
			// itself, so the root goes through the same name checks.
			var transforms = characterInstance.GetComponentsInChildren<Transform>(true);

			foreach (var t in transforms)
			{
				// The cast assumes every transform in the prefab is a RectTransform.
				var rectT = (RectTransform)t;

				// Any object whose name starts with "chara" is forced visible; the other names are
				// either cached parts or hidden.
				if (rectT.name.StartsWith("chara"))
				{
					rectT.gameObject.SetActive(true);
					continue;
				}

				int partsTypeInt;
				if (BodyPartsId2Int.TryGetValue(rectT.name, out partsTypeInt))
				{
					switch (partsTypeInt)
					{
						case 0:
							activateBody = rectT;
							activateBody.gameObject.SetActive(true);
							break;
						case 1:
							deactivateBody = rectT;
							deactivateBody.gameObject.SetActive(false);
							break;
						case 2:
							beforeFace = rectT;
							beforeFace.gameObject.SetActive(true);
							break;
						case 3:
							afterFace = rectT;
							afterFace.gameObject.SetActive(false);
							break;
					}
				}
				else
				{
					// 存在しなかった場合(仕様違反か実装バグ)
					rectT.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// This needs both face003 and face005 to have been found by InitBodyParts, since they are
		/// used without a null check.
		/// </summary>
		private void ShowBeforeFace()
		{
			beforeFace.gameObject.SetActive(true);
			afterFace.gameObject.SetActive(false);
		}

		private void ShowAfterFace()
		{
			beforeFace.gameObject.SetActive(false);
			afterFace.gameObject.SetActive(true);
		}

		public void OnAnimationEvent(string eventKey)
		{
			switch (eventKey)
			{
				case "FaceSwitch":
					SwitchFaceFromAnimatorEvent();
					break;
				case "Finish":
					// Finish is accepted but triggers no action here.
					break;
			}
		}

		private void SwitchFaceFromAnimatorEvent()
		{
			// Reparenting and then zeroing localPosition makes the same image jump to the after
			// locator's origin rather than keep its old offset.
			standImage.transform.SetParent(afterCharacterLocator.transform);
			standImage.transform.localPosition = Vector3.zero;
			ShowAfterFace();
		}

		void OnDestroy()
		{
			if (standImage != null)
			{
				Destroy(standImage);
				standImage = null;
			}
		}
	}
}
