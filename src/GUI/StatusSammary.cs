/*
 * Shows a character's fielder stats and, when present, pitcher stats, in two groups with only one
 * visible at a time. The switch button appears only when pitcher stats are supplied; without them
 * the view is forced back to fielder mode. The parameterless Switch flips the current mode and
 * backs the button click.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	[SerializeField]
	public class StatusSammary : MonoBehaviour
	{
		[SerializeField]
		Text meetText;

		[SerializeField]
		Text powerText;

		[SerializeField]
		Text agilityText;

		[SerializeField]
		Text defenceText;

		[SerializeField]
		Text ballSpeedText;

		[SerializeField]
		Text accuracyText;

		[SerializeField]
		Text staminaText;

		[SerializeField]
		GameObject fielderStatusGroup;

		[SerializeField]
		GameObject pitcherStatusGroup;

		[SerializeField]
		Button switchButton;

		public Mode ShowMode
		{
			get; private set;
		}

		/// <summary>
		/// Reflects whether pitcher stats were last supplied, since only SetPitcherStatus turns the
		/// button on.
		/// </summary>
		public bool SwitchEnabled { get { return switchButton.gameObject.activeSelf; } }

		void Awake()
		{
			this.switchButton.gameObject.SetActive(false);
			this.Switch(Mode.FielderStatus);
		}

		void Start()
		{
			// The click handler flips whichever mode is current rather than choosing a fixed one.
			this.switchButton.OnClick(delegate {
				Switch();
			});
		}

		public void SetCharacter(Character character)
		{
			if(character == null)
			{
				return;
			}
			
			// A null FielderStatus leaves the previous fielder texts in place, while a null
			// PitcherStatus hides the switch.
			this.SetFielderStatus(character.FielderStatus);
			this.SetPitcherStatus(character.PitcherStatus);
		}

		public void SetFielderStatus(FielderStatus status)
		{
			if(status == null)
			{
				return;
			}
			
			this.meetText.text = status.meet.ToString();
			this.powerText.text = status.power.ToString();
			this.agilityText.text = status.agility.ToString();
			this.defenceText.text = status.defence.ToString();
		}
		
		public void SetPitcherStatus(PitcherStatus status)
		{
			if(status == null)
			{
				this.switchButton.gameObject.SetActive(false);
				this.Switch(Mode.FielderStatus);
				return;
			}
			
			this.switchButton.gameObject.SetActive(true);
			
			// Ball speed gets a km/h suffix, e.g. 145 becomes "145km/h".
			this.ballSpeedText.text = status.ballSpeed.ToString() + "km/h";
			this.accuracyText.text = status.accuracy.ToString();
			this.staminaText.text = status.stamina.ToString();
		}
		
		public void Switch(Mode showMode)
		{
			this.fielderStatusGroup.SetActive(showMode == Mode.FielderStatus);
			this.pitcherStatusGroup.SetActive(showMode == Mode.PitcherStatus);
			
			this.ShowMode = showMode;
		}
		
		public void Switch()
		{
			switch(this.ShowMode)
			{
			case Mode.FielderStatus: this.Switch(Mode.PitcherStatus); break;
			case Mode.PitcherStatus: this.Switch(Mode.FielderStatus); break;
			}
		}
		
		public enum Mode
		{
			FielderStatus,
			PitcherStatus
		}
	}
}
