namespace Minerel.Scene {
    /// <summary>
    /// One panel of ModelChangeIssueView, told when the view switches away from it.
    /// </summary>
    public interface IModelChangeIssueComponent {
        void OnModeExit();
    }
}
