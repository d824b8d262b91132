/*
 * Writes a character's four fielder stats into their labels as plain numbers.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class GachaFielderStatus : MonoBehaviour
	{
		[SerializeField] private Text meet;
		[SerializeField] private Text power;
		[SerializeField] private Text agility;
		[SerializeField] private Text defence;



		/// <summary>
		/// fielderStatus 表示
		/// </summary>
		/// <param name="character"></param>
		public void SetCharacter(Character character)
		{
			// A null character or a missing fielder status returns early, so the labels keep
			// whatever text they showed before.
			if(character == null || character.FielderStatus == null)
			{
				return;
			}
			meet.text = character.FielderStatus.meet.ToString();
			power.text = character.FielderStatus.power.ToString();
			agility.text = character.FielderStatus.agility.ToString();
			defence.text = character.FielderStatus.defence.ToString();
		}
	}
}
