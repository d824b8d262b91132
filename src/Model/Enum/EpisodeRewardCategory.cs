namespace Minerel.Model.Enum
{
    /// <summary>
    /// The episode reward categories that raise a training score; every other category is Other.
    /// </summary>
    public enum EpisodeRewardCategory
    {
        Other,
        PowerPoint,
        SpeedPoint,
        TechniquePoint,
        PowerBondsEvidence,
        SpeedBondsEvidence,
        TechniqueBondsEvidence,
    }

    public static class EpisodeRewardCategoryExtension
    {
        /// <summary>
        /// The master's rewardCategory string by name, case-sensitive.
        /// </summary>
        public static EpisodeRewardCategory ToRewardCategory(this string rewardCategory)
        {
            if (rewardCategory == null || !System.Enum.IsDefined(typeof(EpisodeRewardCategory), rewardCategory))
                return EpisodeRewardCategory.Other;

            return (EpisodeRewardCategory)System.Enum.Parse(typeof(EpisodeRewardCategory), rewardCategory);
        }
    }
}
