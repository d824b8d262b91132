namespace Minerel.Scene
{
    /// <summary>
    /// One list of GiftScene (unreceived or history): its sort order, entered and left as the tabs
    /// switch.
    /// </summary>
    public interface IGiftViewComponent
    {
        bool IsSortByDesc { get; set; }

        void OnChangeOrder();

        void OnModeEnter();

        void OnModeExit();
    }
}
