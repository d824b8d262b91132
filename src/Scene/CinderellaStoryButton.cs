/*
 * Drives the button that leads to the story mode. ShowGuide stores the given user and toggles the
 * locked overlay, and OnClick later checks that stored user. On the first unlocked call, it opens
 * a six-page commentary dialog and then plays an unlock animation behind a touch blocker. When the
 * user can play, a click plays the OK sound and changes scene; otherwise it plays the NG sound and
 * shows a lock dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Minerel.Model;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Dialog;
using Minerel.Tutorial;


namespace Minerel.Scene
{
    public class CinderellaStoryButton : MonoBehaviour
    {
        [SerializeField]
        Button button;

        [SerializeField]
        GameObject disableImage;

        [SerializeField]
        SuccessCardAnimationController enableAnimation;

        [SerializeField]
        GameObject touchBlock;

        User user_;

        void Start()
        {
            button.OnOneClick(() =>
            {
                OnClick();
            });
        }

        public void ShowGuide(User user)
        {
            var isEnable = IsEnable(user);
            disableImage.SetActive(!isEnable);

            // The user is stored even when locked so that OnClick checks eligibility against it;
            // until ShowGuide runs, clicks see a null user and show the lock dialog.
            user_ = user;

            if (!isEnable)
                return;

            // The played flag stops the guide and the animation from repeating on later calls.
            if (TutorialData.IsCinderellaStoryPlayed())
                return;

            List<CommentaryData> data = new List<CommentaryData>();
            data.Add(new CommentaryData(key: "derestoGuide1", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));
            data.Add(new CommentaryData(key: "derestoGuide2", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));
            data.Add(new CommentaryData(key: "derestoGuide3", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));
            data.Add(new CommentaryData(key: "derestoGuide4", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));
            data.Add(new CommentaryData(key: "derestoGuide5", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));
            data.Add(new CommentaryData(key: "derestoGuide6", pattern: CommentaryPattern.String, position: CommentaryPosition.Bottom));

            TutorialCommentaryDialog.OpenAsObservable(data).Subscribe(_ =>
            {
                StartCoroutine(ShowOpenAnimation());
            });
        }

        IEnumerator ShowOpenAnimation()
        {
            enableAnimation.gameObject.SetActive(true);
            touchBlock.SetActive(true);

            // Waits until the controller reports that its normalized time is over; the touch block
            // stays active until then, so taps can't interrupt the animation.
            yield return new WaitUntil(() => enableAnimation.IsNomalizedTimeOver());

            enableAnimation.gameObject.SetActive(false);
            touchBlock.SetActive(false);

            // The flag is set only after the animation finishes, so if the coroutine stops early,
            // the guide is shown again on the next qualifying call.
            TutorialData.SetCinderellaStoryPlayed();
        }

        bool IsEnable(User user)
        {
            return user != null && user.CanPlayCinderellaStory();
        }

        void OnClick()
        {
            if (IsEnable(user_))
            {
                PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_OK);
                SuccessPreparationScene.ChangeScene();
                return;
            }

            PersistentSingleton<AudioManager>.I.PlaySe(AudioDefine.SeID.SE_BUTTON_NG);
            DialogUtil.showOkDialog(Localize.I.Get("SuccessLockDialogTitle"), Localize.I.Get("SuccessLockDialogDescription"));
        }
    }
}
