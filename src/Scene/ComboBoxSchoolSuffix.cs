/*
 * Combo box holding SharedConstants.I.schoolSuffixes and starting at index 0. While PlaySE is left
 * true it plays se_006 on each value change, so the stored suffix index matches the list position.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class ComboBoxSchoolSuffix : ComboBoxController
	{
		public bool PlaySE
		{
			set
			{
				this.playSE = value;
			}
		}

		private void Start()
		{
			base.Set(SharedConstants.I.schoolSuffixes);
			base.SelectedIndex = 0;
			base.IsInit = false;
			this.OnValueChangedEvent = (Action<string>)Delegate.Combine(this.OnValueChangedEvent, new Action<string>(delegate(string msg)
			{
				if (this.playSE)
				{
					PersistentSingleton<AudioManager>.I.PlaySe("se_006");
				}
			}));
		}

		public void SetIsInit(bool isInit)
		{
			base.IsInit = isInit;
		}

		private bool playSE = true;
	}
}
