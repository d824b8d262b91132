namespace Minerel.Model
{
    /// <summary>
    /// Team grade; the master TeamGradeScore's teamGrade holds these values, and the names end the
    /// league rank icon names.
    /// </summary>
    public enum TeamEvaluateEnum
    {
        hyphen,
        g1,
        D,
    }
}
