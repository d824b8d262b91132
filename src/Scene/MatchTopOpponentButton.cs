/*
 * Fills one opponent entry of the match top screen from a CinderellaMatch record. InitButton looks
 * up the captain's master data and, depending on the slot, adds either an Image with a material
 * instance or a RawImage with a small texture and a newly built material. It then sets the school
 * name, scales the team evaluation and picks a frame sprite from the grade score. OnDestroy
 * destroys whichever material InitButton created.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Match;
using Minerel.Model;

namespace Minerel.Scene
{
    public class MatchTopOpponentButton : MonoBehaviour
    {
        /// <summary>
        /// The frame changes every 5 evaluation steps, so GetRankImageIndex divides by this.
        /// </summary>
        const int TeamRankBorderNum = 5;
        const string BackgroundMaterialPath = "ChromaPack/UITransparent";

        Image characterImage = null;
        RawImage characterRawImage = null;
        [SerializeField] Image background = null;
        [SerializeField] GameObject characterImageObject = null;
        [SerializeField] Text schoolFullName = null;
        [SerializeField] Image evaluationIcon = null;
        [SerializeField] TeamEvaluation evaluation = null;
        [SerializeField] Sprite[] frameImageArray; // 評価に合わせたフレーム。[R・SR以上の出力キャラの所持数] -1 の Length
        [SerializeField] Image frameImage;   // 評価に合わせたフレーム

        public void InitButton(CinderellaMatch cinderellaMatchData)
        {
            var masterData = Manager.Master.Character.Get(cinderellaMatchData.UpperLimitAwakeningCaptainMasterId);

            if (masterData != null)
            {
                // Slot 2 gets the larger presentation: a background sprite, a material-based
                // Image, and a 0.71 evaluation scale instead of 0.5.
                if (cinderellaMatchData.slot == 2)
                {
                    background.sprite = masterData.GetBackgroundSprite();

                    characterImage = characterImageObject.AddComponent<Image>();
                    characterImage.material = masterData.GetCharacterMaterialInstance();
                    characterImage.raycastTarget = false;
                }
                else
                {
                    characterRawImage = characterImageObject.AddComponent<RawImage>();
                    characterRawImage.texture = masterData.GetCharacterSmallTexture();
                    characterRawImage.material = new Material(Shader.Find(BackgroundMaterialPath));
                    characterRawImage.raycastTarget = false;
                }
            }

            // schoolSuffix indexes the shared suffix array directly, so it must be a valid index
            // there.
            schoolFullName.text = cinderellaMatchData.schoolName + SharedConstants.I.schoolSuffixes[cinderellaMatchData.schoolSuffix];
            float scale = (cinderellaMatchData.slot != 2) ? 0.5f : 0.71f;
            evaluation.SetImage(cinderellaMatchData.order.teamGradeScore);
            evaluation.SetScaling(scale);
            int index = GetRankImageIndex(cinderellaMatchData.order.teamGradeScore);

            // アイコンの置いてあるオブジェクトに設定してある Image にそのレベルに見合った画像を設定
            if (frameImage != null
                && frameImageArray != null && frameImageArray.Length > index)
            {
                frameImage.sprite = frameImageArray[index];
            }
        }

        int GetRankImageIndex(int teamGradeScore)
        {
            TeamEvaluateEnum te = TeamEvaluation.ConvertPointToTeamEvaluateEnum(teamGradeScore);
            // Subtracting 1 and clamping at 0 makes the lowest two enum values share frame 0.
            float temp = Mathf.Floor(Mathf.Max((int)te - 1, 0));

            // アイコンの画像については R 以上評価が 5 刻みで変わるようになっている。
            // RankNum の値が 5 刻みで変わるのはそのため。
            int iconType = (int)Mathf.Floor(temp / TeamRankBorderNum);

            return iconType;
        }


        void OnDestroy()
        {
            if (background != null) background = null;

            // Both branches of InitButton assign a material made for this button, so it is
            // destroyed with it.
            if (characterImage != null)
            {
                if (characterImage.material != null) Destroy(characterImage.material);
                characterImage = null;
            }

            if (characterRawImage != null)
            {
                if (characterRawImage.material != null) Destroy(characterRawImage.material);
                characterRawImage = null;
            }
        }
    }
}
