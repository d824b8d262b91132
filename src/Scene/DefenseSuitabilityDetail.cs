/*
 * Shows a defense suitability icon for each position: pitchers get starter, relief and stopper,
 * and other characters get the eight field positions. Set picks each icon's sprite from the
 * suitability value and the character master, then applies the sprite's native size, then moves
 * the icon to CorrectPosition. SetVisibility then shows only the matching group.
 */
using System;
using System.Collections.Generic;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Minerel.Scene
{
	public class DefenseSuitabilityDetail : MonoBehaviour
	{
		[SerializeField] private Image catcher;
		[SerializeField] private Image first;
		[SerializeField] private Image second;
		[SerializeField] private Image third;
		[SerializeField] private Image shortstop;
		[SerializeField] private Image left;
		[SerializeField] private Image center;
		[SerializeField] private Image right;
		[SerializeField] private Image starter;
		[SerializeField] private Image relief;
		[SerializeField] private Image stopper;
		/// <summary>
		/// Offsets for the suitability icons; only the first entry is read.
		/// </summary>
		[SerializeField] private List<Vector3> correctedSpritePositions;
		public Character Model { get; set; }

		private Vector3 CorrectPosition(int suitability)
		{
			// When the list is unassigned, the offset falls back to (0, 4, 0).
			if (correctedSpritePositions == null)
			{
				return new Vector3(0, 4f, 0);
			}
			
			return correctedSpritePositions[0];
		}

		/// <summary>
		/// Non-pitchers need FielderStatus and pitchers need PitcherStatus.
		/// </summary>
		public void Set(Character charaModel)
		{
			
			Model = charaModel;
			var defenseMaster = charaModel.CharacterMaster;

			var isPitcher = Model.IsPitcher();

			// Only the group for this character's role is refreshed; the other group keeps its
			// previous sprites.
			if (isPitcher)
			{
				starter.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.PitcherStatus.suitability.starter);
				relief.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.PitcherStatus.suitability.relief);
				stopper.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.PitcherStatus.suitability.stopper);
				// Native size is applied after the sprite change, so each icon takes its new
				// sprite's dimensions before it is positioned.
				starter.SetNativeSize();
				relief.SetNativeSize();
				stopper.SetNativeSize();
				
				starter.transform.localPosition = CorrectPosition(Model.PitcherStatus.suitability.starter);
				relief.transform.localPosition = CorrectPosition(Model.PitcherStatus.suitability.relief);
				stopper.transform.localPosition = CorrectPosition(Model.PitcherStatus.suitability.stopper);
			}
			else
			{
				catcher.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.catcher);
				first.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.first);
				second.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.second);
				third.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.third);
				shortstop.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.shortstop);
				left.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.left);
				center.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.center);
				right.sprite = CharacterImageExtension.GetSuitabilitySprite(defenseMaster, Model.FielderStatus.suitability.right);
				
				catcher.SetNativeSize();
				first.SetNativeSize();
				second.SetNativeSize();
				third.SetNativeSize();
				shortstop.SetNativeSize();
				left.SetNativeSize();
				center.SetNativeSize();
				right.SetNativeSize();
				
				// For example, with the offset list unassigned, each field icon is placed at local
				// (0, 4, 0).
				catcher.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.catcher);
				first.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.first);
				second.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.second);
				third.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.third);
				shortstop.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.shortstop);
				left.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.left);
				center.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.center);
				right.transform.localPosition = CorrectPosition(Model.FielderStatus.suitability.right);
			}

			// Visibility is set after either branch, so only one group ends up shown.
			SetVisibility(isPitcher);
		}


		private void SetVisibility(bool isPitcher)
		{
			// Each icon's parent is toggled, which hides the whole position cell rather than just
			// the image. Pitchers see three cells and fielders see eight.
			catcher.transform.parent.gameObject.SetActive(!isPitcher);
			first.transform.parent.gameObject.SetActive(!isPitcher);
			second.transform.parent.gameObject.SetActive(!isPitcher);
			third.transform.parent.gameObject.SetActive(!isPitcher);
			shortstop.transform.parent.gameObject.SetActive(!isPitcher);
			left.transform.parent.gameObject.SetActive(!isPitcher);
			center.transform.parent.gameObject.SetActive(!isPitcher);
			right.transform.parent.gameObject.SetActive(!isPitcher);

			starter.transform.parent.gameObject.SetActive(isPitcher);
			relief.transform.parent.gameObject.SetActive(isPitcher);
			stopper.transform.parent.gameObject.SetActive(isPitcher);
		}
	}
}
