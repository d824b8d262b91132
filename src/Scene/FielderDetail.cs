/*
 * Writes four batting and fielding values into text labels, using the status with talents applied
 * rather than the raw status.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class FielderDetail : MonoBehaviour
	{
		public Character Model { get; set; }
		[SerializeField] Text meet;
		[SerializeField] Text power;
		[SerializeField] Text agility;
		[SerializeField] Text defense;

		public void Set(Character charaModel)
		{
			Model = charaModel;
			var fielderStatus = charaModel.GetTalentAppliedFielderStatus();

			meet.text = fielderStatus.meet.ToString();
			power.text = fielderStatus.power.ToString();
			agility.text = fielderStatus.agility.ToString();
			defense.text = fielderStatus.defence.ToString();
		}
	}
}
