/*
 * Renaming a member would lose its saved shown flag, because the flags are stored under the
 * member's name and not its value.
 */
namespace Minerel.Tutorial
{
    /// <summary>
    /// ちょっとアドバイスの種類。表示済みフラグは名前で保存される。
    /// </summary>
    public enum TutorialTipsType
    {
        LevelupCharaExplanation,
        SellExplanation,
        SkillExplanation,
        SuccessOverall,
        SuccessSupporter,
        SuccessOrder,
        SuccessExchangeOverall,
        SuccessExchangeSelection,
        SuccessExchangeConfirmation,
        SuccessExchangeAcception,
        SuccessExchangeReviewing,
        SuccessExchangeContinue,
    }
}
