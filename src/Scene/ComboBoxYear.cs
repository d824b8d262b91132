/*
 * Year picker listing the 101 years from 100 years before the current UTC year up to that year,
 * playing se_006 on value change.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class ComboBoxYear : ComboBoxController
	{
		private void Start()
		{
			var year = DateTime.UtcNow.Year;
			var fromYear = year - 100;
			var list = Enumerable.Range(fromYear, year - fromYear + 1).Select(i => i.ToString()).ToList();

			this.Set(list);
			// Preselects 1990 by its offset from the first listed year, e.g. a list starting 40
			// years before 1990 puts it at index 40; Max clamps to 0 if 1990 is before the range.
			this.SelectedIndex = Math.Max(1990 - fromYear, 0);
			this.ListView.SelectComponent();

			this.IsInit = false;

			this.OnValueChangedEvent += (string msg) => { PersistentSingleton<AudioManager>.I.PlaySe("se_006"); };
		}

		public void SetIsInit(bool isInit)
		{
			IsInit = isInit;
		}
	}
}
