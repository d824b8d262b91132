namespace Minerel.Model.Enum
{
    /// <summary>
    /// ストーリー進行状態 (the server's status number)
    /// </summary>
    public enum StoryProgressStatus
    {
        Started = 1,
    }
}
