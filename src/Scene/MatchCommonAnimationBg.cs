/*
 * Puts a background sprite chosen by match type and id on this object's Image. An Image is added
 * if none is assigned, and the common background is used when the typed sprite cannot be loaded.
 */
namespace Minerel.Scene
{
    using Minerel.Manager;
    using Minerel.Match;
    using UnityEngine;
    using UnityEngine.UI;

    public class MatchCommonAnimationBg : MonoBehaviour
    {
        [SerializeField]
        private Image bgImage;

        /// <summary>
        /// The array is indexed by (int)MatchCommon.MatchType, so its order must follow the enum.
        /// Event ids are padded to four digits and the others to three. Example: EventMatch with id
        /// 7 gives eventmatch_bg_0007, and CinderellaMatch with id 7 gives cinderellamatch_bg_007.
        /// </summary>
        private string[] bgpaths =
        {
            "Background/Match/CinderellaMatch/cinderellamatch_bg_{0:D3}", "Background/Match/EventMatch/eventmatch_bg_{0:D4}", "Background/Match/RankingMatch/rankingmatch_bg_{0:D3}"
        };

        /// <summary>
        /// 背景のセット
        /// </summary>
        /// <param name="type">背景の試合タイプ</param>
        /// <param name="id">背景の試合でのID情報</param>
        public void SetBg(MatchCommon.MatchType type, int id)
        {
            if (this.bgImage == null)
            {
                this.bgImage = this.gameObject.AddComponent<Image>();

                if (this.bgImage == null)
                {
                    Debug.LogError(
                        this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": bgImage is null.");
                    return;
                }
            }

            this.bgImage.sprite = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(
                string.Format(this.bgpaths[(int)type], id),
                null);

            // A null sprite from the typed path triggers the fallback. An error is logged only if
            // the fallback also fails, and the image is then left without a sprite.
            if (this.bgImage.sprite == null)
            {
                this.bgImage.sprite = PersistentSingleton<ResourceManager>.I.LoadObject<Sprite>(
                    "Background/CommonBG/Com_BG",
                    null);

                if (this.bgImage.sprite == null)
                {
                    Debug.LogError(
                        this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ": bgImage.sprite is null.");
                }
            }
        }
    }
}
