namespace Minerel.Dialog
{
    /// <summary>
    /// What one step of TutorialCommentaryDialog shows: a localized text, a help image, or
    /// copies of objects.
    /// </summary>
    public enum CommentaryPattern
    {
        String,
        Image,
        GameObject,
    }
}
