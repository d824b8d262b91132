/*
 * Combo box holding the titles of Master.Local in master order. It starts at index 0, and each
 * value change plays se_006 unless PlaySE has been set false. PlaySE is write-only.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;

namespace Minerel.Scene
{
	public class ComboBoxLocal : ComboBoxController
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
			base.Set(Master.Local.Select((Local a) => a.title).ToList<string>());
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
