namespace Minerel.Scene {
    /// <summary>
    /// One panel of ModelChangeInputView: entered and left as the view switches, and naming the
    /// localize key of the title it shows.
    /// </summary>
    public interface IModelChangeInputComponent {
        string TitleKey { get; }

        void OnModeEnter();

        void OnModeExit();
    }
}
