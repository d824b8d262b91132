/*
 * Extends the list item with a rectangular layout. It adds a combine sprite, a new icon, and a
 * status list that can be flipped in with a rotation. It also shows level or stat text depending
 * on sort, and overlays for delete, order-replace, lock, loading and masks.
 * SetCharacter(CharacterListElement) stores the list entry, fills the visuals through the
 * overriding SetCharacter, and then sets the selection overlays from that entry's flags. Most
 * overlay setters call ChangeAppearance, which invokes OnChangeAppearance so the owner can redraw.
 * DOTween drives the pop-in scale and the flip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using DG.Tweening;

using Minerel.Model;

using Minerel.Scene.CharacterList;

namespace Minerel.GUI
{
    public class CharacterListItemRectangular : CharacterListItem
    {
        [SerializeField]
        private Image combineImage;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private CharacterStatusList status;

        [SerializeField]
        private CanvasGroup statusCanvas;

        /// <summary>
        /// levelBackgroundImage and levelImage are null-checked where they are toggled, while
        /// levelText is always written, so it must be assigned.
        /// </summary>
        [Serializable]
        public struct AttentionParameter
        {
            public Image levelBackgroundImage;
            public Image levelImage;
            public Text levelText;
        }

        [SerializeField]
        private AttentionParameter attentionParameter;

        [Serializable]
        public struct SelectedDeleteTargetWithNumber
        {
            public GameObject gameObject;
            public Text numberText;
        }
        [SerializeField]
        private SelectedDeleteTargetWithNumber selectedDeleteTargetWithNumber;

        [SerializeField]
        private GameObject selectedDeleteTarget;

        [SerializeField]
        private GameObject selectedLockTarget;

        [SerializeField]
        private GameObject orderSelectedBand;

        public void SetActiveLoadingMask(bool isActive)
        {
            loadingMaskObject.SetActive(isActive);
        }

        [SerializeField]
        private GameObject loadingMaskObject;

        [SerializeField]
        Image stamenMask;

        public void SetActiveStamenMask(bool isActive)
        {
            stamenMask.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// A null sprite keeps the current sprite, but the image is enabled either way.
        /// </summary>
        public void SetStamenMaskSprite(Sprite sp)
        {
            if (sp != null)
            {
                stamenMask.sprite = sp;
            }
            stamenMask.enabled = true;
        }

        public void SetStamenMaskAlphaZero(bool isZero)
        {
            // true gives fully transparent white; false restores opaque white, replacing any other
            // tint.
            var color = Color.white;
            if (isZero)
            {
                color.a = 0;
            }
            stamenMask.color = color;
        }

        [SerializeField]
        Image maskReasonImage;

        public void SetActiveMaskReasonImage(bool isActive)
        {
            maskReasonImage.gameObject.SetActive(isActive);
        }

        public void SetMaskReasonImgaeSprite(Sprite sp)
        {
            if (sp != null)
            {
                maskReasonImage.sprite = sp;
                // Resizes the image to the new sprite's pixel size, and only when a sprite is
                // given.
                maskReasonImage.SetNativeSize();
            }
            maskReasonImage.enabled = true;
        }

        //デッキのキャラクター配置解除ボタン
        [SerializeField]
        private Button orderBenchSetOffButton;

        /// <summary>
        /// Ensures the click handler is added once; later calls with another action are ignored, so
        /// the first action stays.
        /// </summary>
        bool eventRegistered = false;

        public void SetActiveOrderBenchSetOffButton(bool isActive)
        {
            orderBenchSetOffButton.gameObject.SetActive(isActive);
        }

        public void SetActionOrderBenchSetOffButton(Action isBenchAction)
        {
            if (eventRegistered)
            {
                return;
            }

            orderBenchSetOffButton.OnOneClick(
                ()=>
                {
                    // The entry is read at click time, so the check follows whichever list entry
                    // SetCharacter stored last; nothing happens unless its IsBenchSetOffFlag is
                    // set.
                    if(characterListStatus.IsBenchSetOffFlag == false)
                    {
                        return;
                    }

                    isBenchAction();
                }
                );
            eventRegistered = true;
        }


        private CharacterListElement characterListStatus;

        public CharacterListElement GetCharacterListStatus
        {
            get
            {
                return characterListStatus;
            }
        }

        private Action onChangeAppearance = null;

        /// <summary>
        /// 再描画時に呼び出してほしい処理
        /// </summary>
        public Action OnChangeAppearance
        {
            set { onChangeAppearance = value; }
            get { return onChangeAppearance; }
        }

        /// <summary>
        /// アニメーションを行うかどうか
        /// </summary>
        private bool doNotAnimation = false;

        /// <summary>
        /// アニメーションを行うかどうか
        /// </summary>
        public bool DoNotAnimation
        {
            set { doNotAnimation = value; }
            get { return doNotAnimation; }
        }

        /// <summary>
        /// 外見の変更があったことを知らせる
        /// </summary>
        private void ChangeAppearance()
        {
            if (onChangeAppearance != null)
            {
                onChangeAppearance();
            }
        }

        private void StartAnimation()
        {
            if (doNotAnimation)
            {
                return;
            }
            // Grows from zero scale to full size over 0.4 seconds after a 0.1 second delay. With
            // DoNotAnimation the scale is left as it is.
            transform.localScale = Vector3.zero;
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.4f).SetDelay(0.1f).SetEase(Ease.OutExpo);
        }

        public override void SetCharacter(Model.Character character)
        {
            // The base stores the model and returns on null as well, so the combine sprite, status
            // and level text below are touched only for a real character.
            base.SetCharacter(character);

            if (character == null)
            {
                return;
            }

            combineImage.sprite = CharacterSpriteGenerator.I.GetCombineSprite(character);
            if (newIcon != null)
            {
                newIcon.SetActive(character.isNew);
            }

            status.SetCharacter(character);

            // Shows the localized LevelMax text at or above the max level. For example, level 80
            // with max 80 gives that text, and level 79 gives "79".
            attentionParameter.levelText.text = characterModel.level >= characterModel.GetMaxLevel() ? Localize.I.Get("LevelMax") : characterModel.level.ToString();

            StartAnimation();
        }

        /// <summary>
        /// キャラのセット
        /// </summary>
        /// <param name="clStatus"> キャラクターリストのキャラ  </param>
        public void SetCharacter(CharacterListElement clStatus)
        {
            // Stored before SetCharacter so the selection overlays below read this entry.
            characterListStatus = clStatus;

            var character = characterListStatus.Chara;
            SetCharacter(character);

            SetSelectedDeleteTarget();
            SetSelectedReplaceOrderTarget();
        }

        public void SetSortType(Scene.CharacterList.SortByCommon sort)
        {
            // WillPower and Durability sorts hide the level icon and show the talent-applied
            // potential value. Any other sort restores the icon and the same level text
            // SetCharacter writes.
            attentionParameter.levelBackgroundImage.sprite = characterModel.GetLevelBackgroundSprite();
            var talentedPotential = characterModel.GetTalentAppliedPotential();
            switch (sort)
            {
                case Scene.CharacterList.SortByCommon.WillPower:
                    if (attentionParameter.levelImage != null)
                    {
                        attentionParameter.levelImage.gameObject.SetActive(false);
                    }
                    attentionParameter.levelText.text = talentedPotential.Willpower.Value.ToString();
                    break;
                case Scene.CharacterList.SortByCommon.Durability:
                    if (attentionParameter.levelImage != null)
                    {
                        attentionParameter.levelImage.gameObject.SetActive(false);
                    }
                    attentionParameter.levelText.text = talentedPotential.Durability.Value.ToString();
                    break;
                default:
                    if (attentionParameter.levelImage != null)
                    {
                        attentionParameter.levelImage.gameObject.SetActive(true);
                        attentionParameter.levelImage.sprite = characterModel.GetLevelSprite();
                    }
                    attentionParameter.levelText.text = characterModel.level >= characterModel.GetMaxLevel() ? Localize.I.Get("LevelMax") : characterModel.level.ToString();
                    break;
            }
        }

        /// <summary>
        /// 表示位置変更(回転)
        /// </summary>
        /// <param name="mode"> 回転先の表示位置 </param>
        /// <param name="animation"> アニメーションするか </param>
        public void SetMode(CharacterStatusList.Mode mode, bool animation)
        {
            //アニメーションを入れる場合
            if (animation)
            {
                // Turns to 90 degrees in 0.15 seconds so the card is edge-on, then jumps to 270
                // and swaps the status alpha. It finishes at 360, so the swap is hidden and the
                // card ends facing front after 0.3 seconds. Normal mode hides the status (alpha 0)
                // and any other mode shows it.
                var seq = DOTween.Sequence();
                seq.Append(transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f, RotateMode.FastBeyond360)
                .OnComplete(() =>
                {
                    transform.localEulerAngles = new Vector3(0f, 270f, 0f);
                    statusCanvas.alpha = mode == CharacterStatusList.Mode.Normal ? 0 : 1;
                }));
                seq.Append(transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f, RotateMode.FastBeyond360));
            }
            //アニメーションを入れない時
            else
            {
                statusCanvas.alpha = mode == CharacterStatusList.Mode.Normal ? 0 : 1;
            }
        }

        /// <summary>
        /// キャラステータス表示位置の変更
        /// </summary>
        /// <param name="mode"> モード </param>
        public void SetStatusOnCharacterListScene(CharacterStatusList.Mode mode)
        {
            status.ChangeModeOnCharacterListScene(mode);
        }

        /// <summary>
        /// レベル表示調整
        /// </summary>
        /// <param name="isShow"> trueで表示 </param>
        public void ShowLevel(bool isShow)
        {
            if (attentionParameter.levelBackgroundImage != null)
            {
                attentionParameter.levelBackgroundImage.gameObject.SetActive(isShow);
            }
            ChangeAppearance();
        }

        /// <summary>
        /// 削除フラグ表示・非表示
        /// </summary>
        /// <param name="deleteFlag"> true で 表示 </param>
        public void SetDeleteFlag(bool deleteFlag)
        {
            if (selectedDeleteTargetWithNumber.gameObject != null)
            {
                selectedDeleteTargetWithNumber.gameObject.SetActive(deleteFlag);
            }
            ChangeAppearance();
        }

        public void SetActiveOnlyDeleteTargetObjct(bool isActive)
        {
            if (selectedDeleteTarget.gameObject != null)
            {
                selectedDeleteTarget.gameObject.SetActive(isActive);
            }
            ChangeAppearance();

        }

        /// <summary>
        /// 数字設定
        /// </summary>
        /// <param name="number"> 設定する数字 </param>
        public void SetDeleteFlagNumber(int number)
        {
            selectedDeleteTargetWithNumber.numberText.text = number.ToString();
            ChangeAppearance();
        }

        /// <summary>
        /// 削除キャラに選択情報が含まれていたらselectedの描画を行う
        /// </summary>
        public void SetSelectedDeleteTarget()
        {
            if (characterListStatus == null)
            {
                return;
            }

            if (selectedDeleteTargetWithNumber.gameObject != null)
            {
                selectedDeleteTargetWithNumber.numberText.text = characterListStatus.DeleteFlagNumber.ToString();
                selectedDeleteTargetWithNumber.gameObject.SetActive(characterListStatus.IsDeleteTarget);
                // The number mark's animator is left disabled after showing, so the mark stays
                // still until another call enables or syncs it.
                SetEnableSomethingAnimator(GetDeleteTargetWithNumberAnimator(), false);
            }
            ChangeAppearance();
        }

        public void SetSelectedReplaceOrderTarget()
        {
            if (characterListStatus == null)
            {
                return;
            }

            //キャラリストの編成で使う表記法は削除対象と全く同じのため、削除対象の表記用オブジェクトにセットパラメータを流して表示する

            if (selectedDeleteTarget != null)
            {
                selectedDeleteTarget.SetActive(characterListStatus.IsOrderReplaceTarget);
                // Order-replace marking shares the delete-target object, so its animator is
                // likewise left disabled.
                SetEnableSomethingAnimator(GetDeleteTarget(), false);
            }
            ChangeAppearance();
        }

        public void SetCharaListStatusLockFlag(bool lockFlag)
        {
            // Writes into the stored list entry, so SetCharacter(CharacterListElement) must have
            // run first.
            characterListStatus.IsLocked = lockFlag;
        }

        /// <summary>
        /// 鍵オブジェクトのアクティブ操作
        /// </summary>
        /// <param name="lockFlag">true で アクティブ </param>
        public void SetLockObjectActive(bool lockFlag)
        {
            if (selectedLockTarget.gameObject != null)
            {
                selectedLockTarget.gameObject.SetActive(lockFlag);

                // The lock animator runs only while the lock mark is shown.
                SetEnableSomethingAnimator(GetLockAnimator(), lockFlag);
            }

            // Level-up bonus indicators are hidden while the item is locked and shown again on
            // unlock.
            SetLevelupBonusVisible(!lockFlag);

            ChangeAppearance();
        }

        public void LockAnimatorPlayByStateInfo(AnimatorStateInfo stateInfo)
        {
            // Copies the state and normalized time of another animator so several lock marks play
            // in step; DeleteAnimatorPlayByStateInfo does the same for the number mark.
            var anim = selectedLockTarget.gameObject.GetComponent<Animator>();
            anim.Play(stateInfo.shortNameHash, 0, stateInfo.normalizedTime);
        }

        public void DeleteAnimatorPlayByStateInfo(AnimatorStateInfo stateInfo)
        {
            var anim = selectedDeleteTargetWithNumber.gameObject.GetComponent<Animator>();
            anim.Play(stateInfo.shortNameHash, 0, stateInfo.normalizedTime);
        }

        public Animator GetLockAnimator()
        {
            return selectedLockTarget.gameObject.GetComponent<Animator>();
        }

        public Animator GetDeleteTargetWithNumberAnimator()
        {
            return selectedDeleteTargetWithNumber.gameObject.GetComponent<Animator>();
        }

        public Animator GetDeleteTarget()
        {
            return selectedDeleteTarget.gameObject.GetComponent<Animator>();
        }

        public void ImageRaycastTarget(bool enabled)
        {
            combineImage.raycastTarget = enabled;
            // positionImage comes from the base class and, unlike the level images, is not
            // null-checked here.
            positionImage.raycastTarget = enabled;
            if (attentionParameter.levelBackgroundImage != null)
            {
                attentionParameter.levelBackgroundImage.raycastTarget = enabled;
            }
            if (attentionParameter.levelImage != null)
            {
                attentionParameter.levelImage.raycastTarget = enabled;
            }
        }

        public void SetOrderSelectedBand(bool isShow)
        {
            if (orderSelectedBand != null)
            {
                orderSelectedBand.SetActive(isShow);
            }
        }
    }
}
