/*
 * Plays either the normal or the rare acquisition animation and closes itself after autoCloseTime
 * seconds.
 */
using System;
using UnityEngine;
using Minerel.GUI;
using UniRx;

namespace Minerel.Dialog
{
    //覚える対象の演出を出す
    public class SkillSelectionAcceptDialog : DialogBase<SkillSelectionAcceptDialog, SkillSelectionAcceptDialog.AnimationType, UniRx.Unit>
    {
        public enum AnimationType
        {
            Normal,
            Rare
        }

        [SerializeField]
        private GameObject normalAnimation;
        [SerializeField]
        private GameObject rareAnimation;
        [SerializeField]
        private float autoCloseTime;

        public override void Show(AnimationType animationType)
        {
            // Exactly one of the two animation objects is active for the given type.
            normalAnimation.SetActive(animationType == AnimationType.Normal);
            rareAnimation.SetActive(animationType == AnimationType.Rare);

            Minerel.Manager.DialogManager.MaskObject.SetActive(false);

            //指定した時間でダイアログを閉じる
            //自動で閉じた時に「戻る」が働いてしまうのを防ぐため、Closeを直接呼んでAnimationを飛ばしている
            Observable.Timer(TimeSpan.FromSeconds(autoCloseTime)).Subscribe(_ =>
            {
                // AddTo(this) disposes the timer subscription when this component is destroyed, so
                // a dialog removed earlier never receives this callback.
                Close();
            }).AddTo(this);
        }
    }
}
