/*
 * Fills one opponent button from a captain's master id, school name and team grade score. Slot 2
 * shows the large character image with the captain's background sprite and a material instance
 * from the captain. Other slots show the small texture with a new material built from the
 * "UI/ChromaPack" shader. Both paths then set the name, the evaluation image and its scale, and a
 * frame sprite chosen by rank group. OnDestroy destroys the character material only when the slot
 * 2 path was taken.
 */
using System;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Master.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class SelectOpponentButton : MonoBehaviour
    {
        private const int TeamRankBorderNum = 5;
        private const string BackgroundMaterialPath = "UI/ChromaPack";

        [SerializeField, NotNull]
        private Image background;

        [SerializeField, NotNull]
        private Text schoolFullName;

        [SerializeField, NotNull]
        private Image evaluationIcon;
        [SerializeField, NotNull]
        private TeamEvaluation evaluation;

        [SerializeField, NotNull]
        private Sprite[] frameImageArray;
        [SerializeField, NotNull]
        private Image frameImage;

        [SerializeField, NotNull]
        private Image characterImage;
        [SerializeField, NotNull]
        private RawImage characterRawImage;

        // 描画が終わったマテリアルを破棄する
        private bool isInstanceMaterial = false;

        private void Awake()
        {
            this.NotNullTest();
        }

        /// <summary>
        /// ボタンに情報をセットする
        /// </summary>
        public void InitButton(int captainMasterId, int slot, string name, int teamGradeScore)
        {
            Character captain = Master.Character.Get(captainMasterId);

            // An unknown id leaves the button exactly as it was, with no log.
            if (captain == null)
            {
                return;
            }

            // Any exception is logged and stops the setup, so the button can be left partly
            // filled.
            try
            {
                // スロットが2の時はキャラクター拡大表示、それ以外は縮小表示
                if (slot == 2)
                {
                    this.background.sprite = captain.GetBackgroundSprite();
                    this.characterImage.material = captain.GetCharacterMaterialInstance();
                    this.characterImage.raycastTarget = false;
                    this.characterImage.gameObject.SetActive(true);
                    this.isInstanceMaterial = true;
                }
                else
                {
                    this.characterRawImage.texture = captain.GetCharacterSmallTexture();
                    this.characterRawImage.material = new Material(Shader.Find(BackgroundMaterialPath));
                    this.characterRawImage.raycastTarget = false;
                    this.characterRawImage.gameObject.SetActive(true);
                }

                this.schoolFullName.text = name;

                // キャラクターの立ち絵をboxで囲った時の比率がslotNumをキーに異なるため
                var scaleSize = slot == 2 ? 0.71f : 0.5f;
                evaluation.SetImage(teamGradeScore);
                evaluation.SetScaling(scaleSize);

                int imageIndex = this.GetRankImageIndex(teamGradeScore);
                this.frameImage.sprite = this.frameImageArray[imageIndex];
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private int GetRankImageIndex(int teamGradeScore)
        {
            var teamEvaluate = TeamEvaluation.ConvertPointToTeamEvaluateEnum(teamGradeScore);
            // Enum values 0 and 1 both map to 0. Then groups of five ranks share a frame. For
            // example, enum value 7 gives relative 6, then 6 / 5 floored gives index 1.
            // frameImageArray must hold an entry for the highest group reached.
            var relative = Mathf.Floor(Mathf.Max((int)teamEvaluate - 1, 0));
            var imageIndex = (int)Mathf.Floor(relative / TeamRankBorderNum);
            return imageIndex;
        }

        void OnDestroy()
        {
            if (this.background != null)
            {
                this.background = null;
            }

            if (this.isInstanceMaterial && null != this.characterImage)
            {
                Destroy(this.characterImage.material);
            }
        }
    }
}
