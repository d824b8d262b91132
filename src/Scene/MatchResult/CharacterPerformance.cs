/*
 * Shows one character's portrait with RBI, hit and home-run counts. The GameObject is activated
 * only after the portrait is assigned. The component owns the material instance it creates and
 * destroys that instance when it is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
	public class CharacterPerformance : MonoBehaviour
	{
		[SerializeField]
		private Image characterImage;
		[SerializeField]
		private Text rbi;
		[SerializeField]
		private Text hits;
		[SerializeField]
		private Text homeRun;

		private bool isMakeMaterial;

		public void SetData(Match.Data.RecordCalculator.Record recordData)
		{
			try
			{
				characterImage.sprite = recordData.teamCharacter.Character.CharacterMaster.GetCharacterSprite();
				characterImage.material = recordData.teamCharacter.Character.CharacterMaster.GetCharacterMaterialInstance();
				// The flag is set only after the instance is assigned. If an exception occurs
				// before this point, OnDestroy will not destroy whatever material the Image holds.
				isMakeMaterial = true;

				gameObject.SetActive(true);
				rbi.text = recordData.Rbi.ToString();
				hits.text = recordData.Hits.ToString();
				homeRun.text = recordData.HomeRun.ToString();
			}
			catch (Exception e)
			{
				// Errors are logged. If the failure comes before SetActive, the panel stays
				// hidden.
				Debug.LogException(e);
			}
		}

		void OnDestroy()
		{
			if (isMakeMaterial)
			{
				Destroy(characterImage.material);
			}
		}
	}
}
