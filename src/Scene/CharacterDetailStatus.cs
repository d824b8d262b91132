/*
 * Fills the Status tab with batting and defense suitability and the awakening state, then flags
 * IsReady so the scene fills it only once.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class CharacterDetailStatus : MonoBehaviour, ICharacterDetailComponent
	{
		public Character Model { get; set; }
		public bool IsReady { get; set; }
		[SerializeField] public CharacterDetailScene view;
		[SerializeField] private SuitabilityDetail suitability;
		[SerializeField] private DefenseSuitabilityDetail defenseSuitability;
		[SerializeField] private AwakeningSituation awakeningSituation;
		[SerializeField] private GameObject awakeningDisabled;

		public void Set(Character charaModel)
		{
			Model = charaModel;
			suitability.Set(Model);
			defenseSuitability.Set(Model);

			// An SSR that has not awakened shows the disabled marker and no stars. Every other
			// character shows its current and limit awakening counts from the master, looked up by
			// characterId.
			if (charaModel.CharacterMaster.Rarity == RarityEnum.SSR && !charaModel.IsAwaked())
			{
				awakeningDisabled.SetActive(true);
				awakeningSituation.HideStars();
			}
			else
			{
				var limitAwakeningNum = Master.Awakening.GetLimitAwakeningNum(charaModel.characterId);
				var currentAwakeningNum = Master.Awakening.GetCurrentAwakeningNum(charaModel.characterId);
				awakeningDisabled.SetActive(false);
				awakeningSituation.SetNum(limitAwakeningNum, currentAwakeningNum, false);
			}

			IsReady = true;
		}

		public void OnModeEnter()
		{
			return;
		}

		public void OnModeExit()
		{
			return;
		}
	}
}
