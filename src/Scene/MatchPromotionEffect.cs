/*
 * Plays the promotion effect for a character. InitEffect shows the effect, blocks dismissal for
 * two seconds, sets the character images and lowers the BGM volume after saving the old value.
 * After that delay, a click restores the volume, hides the effect and, if the tip has not been
 * read yet, runs the tutorial sequence, which is marked as read when it finishes. OnDisable also
 * restores the volume, and the isDucking flag makes sure the volume is restored only once.
 */
using System.Collections.Generic;
using DG.Tweening;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;
using Character = Minerel.Model.Master.Character;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class MatchPromotionEffect : MonoBehaviour
    {
        [SerializeField]
        Button finishEffect;
        [SerializeField]
        Image characterImageBg;
        [SerializeField]
        Image characterImage;

        const float BgmVolumeDucking = 0.1f;

        const int notYetRead = 0;
        const int alreadyRead = 1;
        const double noFinishSecond = 2;

        /// <summary>
        /// Read-state of this tutorial, stored through PrefUtil; it defaults to notYetRead, so a
        /// player with no saved value sees the tutorial.
        /// </summary>
        static int tutorialTipsC11
        {
            set { PrefUtil.SetInt("TutorialTipsC11", value); }
            get { return PrefUtil.GetInt("TutorialTipsC11", notYetRead); }
        }

        bool isDualingTips = false;
        // effectが終了できるようになったらtrue
        bool isFinishOk = false;

        // 音量調整のバックアップ用bgmVolume
        float bgmVolumeNormal;
        bool isDucking = false;

        /// <summary>
        /// True from the moment the tutorial opens until its dialog observable emits, so other code
        /// can check whether the tips are showing.
        /// </summary>
        public bool IsDualingTips
        {
            get
            {
                return this.isDualingTips;
            }

            set
            {
                isDualingTips = value;
            }
        }

        void OnDisable()
        {
            ResetBgmVolume();
        }

        // 昇格演出を生成時の初期化
        public void InitEffect(Character character)
        {
            // Delay waits two seconds after the first frame update, and FirstOrDefault takes that
            // single value, so isFinishOk becomes true once.
            gameObject.SetActive(true);


            // 開始時に操作不可の時間
            this.UpdateAsObservable()
                .Delay(System.TimeSpan.FromSeconds(noFinishSecond))
                .FirstOrDefault()
                .Subscribe(_ =>
            {
                isFinishOk = true;
            });

            finishEffect.OnOneClick(() =>
            {
                FinishEffectClick();
            });


            // With no character, the effect can still be dismissed, but no images change and the
            // volume is not lowered.
            if (character == null)
            {
                return;
            }

            // 演出終了後キャラクター画像を表示するためのPopUpBg画像設定
            characterImageBg.sprite = character.GetCharacterSprite();
            characterImageBg.material = character.GetCharacterMaterial();

            characterImage.sprite = character.GetCharacterSprite();
            characterImage.material = character.GetCharacterMaterial();


            // バトル昇格時に音量ダッキング開始
            bgmVolumeNormal = AudioManager.I.BgmVolume;
            AudioManager.I.BgmVolume = BgmVolumeDucking;
            isDucking = true;
        }

         // 昇格演出クリック
        public void FinishEffectClick()
        {
            // 操作不可の時間にクリックしても無視
            if (!isFinishOk)
            {
                return;
            }

            // The volume is restored before hiding; hiding triggers OnDisable, whose own restore
            // then finds isDucking false and does nothing.
            ResetBgmVolume();

            gameObject.SetActive(false);

            // 未読ならチュートリアル開始
            if (tutorialTipsC11 == notYetRead)
            {
                // Set before the dialog opens, so the flag is already true while the tutorial is
                // showing.
                IsDualingTips = true;

                // 3戦目を選択した時にPromotionEffectの位置が邪魔なので位置の指定はしない
                var argument = new List<CommentaryData>()
                {
                    new CommentaryData("match_11c_1", CommentaryPattern.String, true),
                    new CommentaryData(7, CommentaryPattern.Image),
                    new CommentaryData("match_11c_2", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_3", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_4", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_5", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_6", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_7", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_8", CommentaryPattern.String, true),
                    new CommentaryData("match_11c_9", CommentaryPattern.String, true)
                };

                // チュートリアルが終わったら既読にする
                TutorialCommentaryDialog.OpenAsObservable(argument)
                    .Subscribe(_ =>
                    {
                        // The read flag is written only when the dialog observable emits, so the
                        // tutorial is shown again if that never happens.
                        tutorialTipsC11 = alreadyRead;
                        IsDualingTips = false;
                    });
            }
        }

        // bgm音量ダッキングを元に戻して終了
        void ResetBgmVolume()
        {
            // The guard keeps a second call, or a call with no ducking, from setting the volume to
            // the 0 left below.
            if (isDucking)
            {
                AudioManager.I.BgmVolume = bgmVolumeNormal;
                bgmVolumeNormal = 0f;
                isDucking = false;
            }
        }
    }
}
