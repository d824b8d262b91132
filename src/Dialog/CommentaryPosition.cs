namespace Minerel.Dialog
{
    /// <summary>
    /// Where the announcer and her text stand in TutorialCommentaryDialog.
    /// </summary>
    public enum CommentaryPosition
    {
        Bottom,
        Upside,
    }
}
