/*
 * Picks the match-animation background from a two-by-four path table. The row comes from the
 * weather folded into sunny or rainy, the column from the caller's id, and the number in the file
 * name from the camera angle of the requested scene. A missing Image is added on demand, and a
 * sprite that fails to load is replaced by the common background.
 */
namespace Minerel.Scene
{
    using Minerel.Manager;
    using UnityEngine;
    using UnityEngine.UI;

    public class MatchCommonBg : MonoBehaviour
    {
        /// <summary>
        /// The value doubles as the row index into bgpaths, so Sunny must stay 0 and Rainny 1.
        /// </summary>
        private enum CompressedWeather
        {
            /// <summary>
            /// 晴れ
            /// </summary>
            Sunny = 0,

            /// <summary>
            /// 雨
            /// </summary>
            Rainny = 1
        }

        [SerializeField]
        private Image bgImage;

        /// <summary>
        /// Rows are weather and columns are the id passed to SetBg, so id must be 0 to 3. The
        /// {0:D2} slot receives the camera angle id.
        /// </summary>
        private string[,] bgpaths =
        {
            { "Background/Match/MatchAnimation/gamebg_001_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_011_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_021_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_031_{0:D2}_00" }, { "Background/Match/MatchAnimation/gamebg_002_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_012_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_022_{0:D2}_00", "Background/Match/MatchAnimation/gamebg_032_{0:D2}_00" }
        };

        public enum Scene
        {
            /// <summary>
            /// 投球
            /// </summary>
            Confirmation = 0,

            /// <summary>
            /// 打球先
            /// </summary>
            Result = 1,
        }

        /// <summary>
        /// シーンごとの背景のカメラアングルID
        /// </summary>
        private int idFromHomebaseToOutfield = 4;
        private int idFromMoundToBacknet = 10;

        /// <summary>
        /// 背景のセット
        /// </summary>
        /// <param name="scene">シーンを決める</param>
        /// <param name="weather">天候</param>
        /// <param name="id">背景のID</param>
        public void SetBg(Scene scene, int weather, int id)
        {
            // 天候を背景の種類に合わせてまとめる
            var compressedWeather = CompressedWeather.Sunny;

            // Any weather value other than the shared sunny and rainy constants keeps the Sunny
            // default.
            if (weather == SharedConstants.I.match.weathers.sunny)
            {
                compressedWeather = CompressedWeather.Sunny;
            }

            if (weather == SharedConstants.I.match.weathers.rainy)
            {
                compressedWeather = CompressedWeather.Rainny;
            }
            var iWeather = (int)compressedWeather;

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
                string.Format(
                    this.bgpaths[iWeather, id],
                    scene == Scene.Confirmation ? idFromMoundToBacknet : scene == Scene.Result ? idFromHomebaseToOutfield : 0),
                null);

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
