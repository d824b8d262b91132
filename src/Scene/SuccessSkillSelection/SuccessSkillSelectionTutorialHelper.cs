/*
 * Runs a one-time guided tutorial on the exchange selection screen. Each guide method first calls
 * MarkIfNot, which checks and sets a per-tip displayed flag in TutorialData, so each guide opens
 * at most once; it returns false when the tip was already shown, so the caller can carry on
 * without waiting. InitializeFlags has to run first, because it sets or clears all six flags
 * depending on whether the session is a tutorial. Most guides open a commentary dialog that
 * highlights serialized UI objects, then a guide-finger dialog pointing at one of those objects,
 * and only then call onNext. While ShowSelectionGuide waits a frame, blockObject is enabled, and
 * Blocked reports that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Success;
using Minerel.Success.Data;
using Minerel.Tutorial;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SuccessSkillSelectionTutorialHelper : MonoBehaviour
    {
        [SerializeField] private List<GameObject> resources;
        [SerializeField] private List<GameObject> skillIndicators;
        [SerializeField] private List<GameObject> balloons;
        [SerializeField] private GameObject firstLeaner;
        [SerializeField] private Transform exchangesRoot;
        [SerializeField] private List<GameObject> acceptButtons;
        [SerializeField] private List<GameObject> confirmButtons;
        [SerializeField] private Graphic blockObject;        

        /// <summary>
        /// Blocked is true only from ShowSelectionGuide's call until its next-frame callback runs.
        /// </summary>
        public bool Blocked { get { return blockObject.enabled; } }

        void Awake()
        {
            // Starts unblocked, so Blocked is false until a selection guide is requested.
            blockObject.enabled = false;
        }

        public void InitializeFlags(StorySession session)
        {
            var types = new[]
            {
                TutorialTipsType.SuccessExchangeOverall,
                TutorialTipsType.SuccessExchangeSelection,
                TutorialTipsType.SuccessExchangeAcception,
                TutorialTipsType.SuccessExchangeContinue,
                TutorialTipsType.SuccessExchangeConfirmation,
                TutorialTipsType.SuccessExchangeReviewing,
            };

            // When session.Tutorial is false, every listed tip is flagged as displayed, so all six
            // gated Show methods return false; in a tutorial session all six flags are cleared and
            // each guide can show once.
            TutorialData.SetTipsDisplayed(types, !session.Tutorial);
        }

        public bool ShowOverallGuide(Action onNext)
        {
            if (!MarkIfNot(TutorialTipsType.SuccessExchangeOverall))
                return false;
            
            // Entries play in list order, alternating text keys with GameObject lists to
            // highlight; firstLeaner is highlighted just before the last text and is also the
            // finger target.
            List<CommentaryData> dataList = new List<CommentaryData>
            {
                new CommentaryData("successExchangeOverallGuide1", CommentaryPattern.String, position: CommentaryPosition.Bottom),
                new CommentaryData(resources, false, true, CommentaryPosition.Bottom),
                new CommentaryData("successExchangeOverallGuide2", CommentaryPattern.String),
                new CommentaryData(skillIndicators, false, true, CommentaryPosition.Bottom),
                new CommentaryData("successExchangeOverallGuide3", CommentaryPattern.String, position: CommentaryPosition.Upside),
                new CommentaryData(balloons, false, true, CommentaryPosition.Bottom),
                new CommentaryData("successExchangeOverallGuide4", CommentaryPattern.String),
                new CommentaryData("successExchangeOverallGuide5", CommentaryPattern.String),
                new CommentaryData(new List<GameObject> { firstLeaner }),
                new CommentaryData("successExchangeOverallGuide6", CommentaryPattern.String, position: CommentaryPosition.Upside),
            };
            var fingerData = new GuideFingerData
            {
                target = firstLeaner,
            };
            // ContinueWith opens the finger dialog only after the commentary observable emits, and
            // onNext runs after the finger dialog emits.
            TutorialCommentaryDialog.OpenAsObservable(dataList)
                .ContinueWith(_ => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe(_ => onNext());
            return true;
        }

        public bool ShowSelectionGuide(Action onNext)
        {
            if (!MarkIfNot(TutorialTipsType.SuccessExchangeSelection))
                return false;

            blockObject.enabled = true;
            // The exchange entries under exchangesRoot are read one frame later, not now, and
            // Blocked reports true in between.
            Observable.NextFrame()
                .Subscribe(_ =>
                {
                    // Takes the first active child of exchangesRoot; at least one child must be
                    // active, since targets[0] is read below.
                    var targets = exchangesRoot.Cast<Transform>()
                        .Select(t => t.gameObject)
                        .Where(o => o.activeSelf)
                        .Take(1)
                        .ToList();

                    var dataList = new List<CommentaryData>
                    {
                        new CommentaryData(targets, false, true, CommentaryPosition.Bottom),
                        new CommentaryData("successExchangeSelectionGuide1", CommentaryPattern.String),
                        new CommentaryData("successExchangeSelectionGuide2", CommentaryPattern.String, position: CommentaryPosition.Bottom),
                    };
                    var fingerData = new GuideFingerData
                    {
                        target = targets[0],
                        fingerPosition = new Vector2(390, 0),
                    };
                    // Unblocks before the dialogs open, so Blocked is false while the player reads
                    // the guide.
                    blockObject.enabled = false;
                    TutorialCommentaryDialog.OpenAsObservable(dataList)
                        .ContinueWith(__ => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                        .Subscribe(__ => onNext());
                });
            return true;
        }

        public bool ShowAcceptionGuide(Action onNext)
        {
            if (!MarkIfNot(TutorialTipsType.SuccessExchangeAcception))
                return false;

            var dataList = new List<CommentaryData>
            {
                new CommentaryData(acceptButtons, false, true, CommentaryPosition.Bottom),
                new CommentaryData("successExchangeAcceptionGuide1", CommentaryPattern.String, position: CommentaryPosition.Upside),
            };
            // The commentary highlights every accept button, but the finger points only at the
            // first, so acceptButtons must not be empty.
            var fingerData = new GuideFingerData
            {
                target = acceptButtons[0],
                direction = GuideFingerData.Direction.Down,
            };
            TutorialCommentaryDialog.OpenAsObservable(dataList)
                .ContinueWith(_ => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe(_ => onNext());
            return true;
        }

        /// <summary>
        /// Has no callback: the dialog is opened with Open and the method returns true without
        /// waiting for it to close.
        /// </summary>
        public bool ShowContinueGuide()
        {
            if (!MarkIfNot(TutorialTipsType.SuccessExchangeContinue))
                return false;

            var dataList = new List<CommentaryData>
            {
                new CommentaryData("successExchangeContinueGuide1", CommentaryPattern.String, position: CommentaryPosition.Bottom),
            };
            TutorialCommentaryDialog.Open(dataList);
            return true;
        }

        /// <summary>
        /// Not gated by any flag and not in InitializeFlags, so it shows on every call, in tutorial
        /// sessions or not.
        /// </summary>
        public void ShowSelectionWarning()
        {
            var dataList = new List<CommentaryData>
            {
                new CommentaryData("successExchangeSelectionWarning", CommentaryPattern.String, position: CommentaryPosition.Bottom),
            };
            TutorialCommentaryDialog.Open(dataList);
        }

        public bool ShowConfirmationGuide(Action onNext)
        {
            if (!MarkIfNot(TutorialTipsType.SuccessExchangeConfirmation))
                return false;

            var dataList = new List<CommentaryData>
            {
                new CommentaryData(confirmButtons, false, true, CommentaryPosition.Bottom),
                new CommentaryData("successExchangeConfirmationGuide1", CommentaryPattern.String, position: CommentaryPosition.Upside),
            };
            var fingerData = new GuideFingerData
            {
                target = confirmButtons[0],
                direction = GuideFingerData.Direction.Down,
            };
            TutorialCommentaryDialog.OpenAsObservable(dataList)
                .ContinueWith(_ => TutorialGuideFingerDialog.OpenAsObservable(fingerData))
                .Subscribe(_ => onNext());
            return true;
        }

        /// <summary>
        /// Returns true only on the first call for a type; the flag is set before any dialog opens,
        /// so the tip counts as displayed even if its dialogs never finish.
        /// </summary>
        private bool MarkIfNot(TutorialTipsType type)
        {
            if (TutorialData.GetTipsDisplayed(type))
                return false;

            TutorialData.SetTipsDisplayed(type, true);
            return true;
        }
    }
}
