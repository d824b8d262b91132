/*
 * Day picker for date entry: lists 1 to 31 for every month, starts on index 0 (day 1) and plays
 * se_006 on value change and item selection.
 */
using System;
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class ComboBoxDay : ComboBoxController
	{
		private void Start()
		{
			var list = Enumerable.Range(1, 31).Select(i => i.ToString()).ToList();

			this.Set(list);
			this.SelectedIndex = 0;
			this.IsInit = false;

			this.OnValueChangedEvent += (string msg) => { PersistentSingleton<AudioManager>.I.PlaySe("se_006"); };
			this.SetSelectItemSE("se_006");
		}

		public void SetIsInit(bool isInit)
		{
			IsInit = isInit;
		}
	}
}
