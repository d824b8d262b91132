/*
 * Month picker listing 1 to 12, starting on index 0 (month 1), with se_006 played on value change
 * and item selection.
 */
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;

namespace Minerel.Scene
{
	public class ComboBoxMonth : ComboBoxController
	{
		private void Start()
		{
			var list = Enumerable.Range(1, 12).Select(i => i.ToString()).ToList();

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
