/*
 * Typed layers over DialogBase that add static Open helpers, which ask DialogManager to show the
 * dialog by type and cast the result. The as cast yields null if the shown object is not a
 * TDialog.
 */
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public abstract class DialogBase<TDialog> : DialogBase where TDialog : DialogBase<TDialog>
	{
		public void Close()
		{
			DialogManager.CloseDialog(this);
		}

		public static TDialog Open()
		{
			return DialogManager.ShowDialog(typeof(TDialog), false) as TDialog;
		}
	}

    /// <summary>
    /// Dialogs that take an argument. Show(TArgument) does nothing unless overridden.
    /// </summary>
    public abstract class DialogBase<TDialog, TArgument> : DialogBase<TDialog>, IArgumentedDialog<TArgument> where TDialog : DialogBase<TDialog, TArgument>
    {
        public virtual void Show(TArgument argument)
        {
        }
        public static TDialog Open(TArgument argument)
        {
            // The argument is passed to DialogManager along with the dialog type.
            return DialogManager.ShowDialog<TArgument>(typeof(TDialog), argument, false) as TDialog;
        }
    }
}
