using System;

namespace Minerel.GUI
{
    /// <summary>
    /// A dialog that returns a value when it closes.
    /// </summary>
    public interface IObservableDialog<TReturn>
    {
        IObservable<TReturn> OnReturnObservable();
    }
}
