namespace Minerel.GUI.Event
{
    /// <summary>
    /// A component on a grid node that hears the events GridViewController.BroadcastAllNodes sends.
    /// </summary>
    public interface IGridBroadcastHandler
    {
        void OnGridBroadcastReceived(string eventName);
    }
}
