namespace Minerel.Charageki
{
    public interface IBGController
    {
        /// <summary>
        /// 背景をセットする
        /// </summary>
        /// <param name="timeSlot">背景</param>
        void SetTimeSlot(CommonDef.BackgroundTimeSlot timeSlot);

        /// <summary>
        /// フェードインをする
        /// </summary>
        /// <param name="ratio">ratio</param>
        void FadeIn(float ratio);

        /// <summary>
        /// フェードアウトをする
        /// </summary>
        /// <param name="ratio">ratio</param>
        void FadeOut(float ratio);
    }
}
