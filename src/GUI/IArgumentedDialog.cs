namespace Minerel.GUI
{
    /// <summary>
    /// A dialog that takes an argument when it is shown.
    /// </summary>
    public interface IArgumentedDialog<TArgument>
    {
        void Show(TArgument argument);
    }
}
