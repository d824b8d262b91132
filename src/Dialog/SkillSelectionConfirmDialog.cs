/*
 * Confirmation dialog for chosen skill exchanges: Show builds one preview row per learner, works
 * out which accept animation the OK path will play, and on first visit runs a tutorial that ends
 * by pressing OK itself. OK closes with true either at once or, when new skills were chosen, after
 * the accept dialog completes; cancel and back close with false.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using Minerel.Tutorial;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class SkillSelectionConfirmDialog :
        DialogBase<SkillSelectionConfirmDialog, SkillSelector, bool>
    {
        [SerializeField]
        private RectTransform contentBase;

        [SerializeField]
        private GameObject skillLearnerPreviewPartOrigin;

        [SerializeField]
        private Button okButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField] private Graphic blockObject;

        private SkillSelectionAcceptDialog.AnimationType? acceptAnimationType;

        private void Start()
        {
            // A template living in the scene is hidden so only its clones appear; a prefab asset
            // has no valid scene and is left alone.
            if (skillLearnerPreviewPartOrigin.scene.IsValid())
            {
                skillLearnerPreviewPartOrigin.SetActive(false);
            }
            
            okButton.OnOneClick(() => Ok());
            cancelButton.OnOneClick(() => Close(false));
            
            // The input blocker starts off and is turned on only for the tutorial wait.
            blockObject.enabled = false;
        }

        public override void Show(SkillSelector skillSelector)
        {
            for (var i = 0; i < skillSelector.Learners.Length; i++)
            {
                var learner = skillSelector.Learners[i];

                var preview = GameObjectUtil.InstantiateWith<SkillSelectionConfirm.SkillLearnerPreviewPart>(skillLearnerPreviewPartOrigin, contentBase);
                preview.gameObject.SetActive(true);
                
                var skills = learner.Exchanges
                    .Where(e => e.Selection)
                    .Select(e => e.Skill)
                    .ToArray();
                // The row number is one-based, and every exchange marked selected is listed,
                // learned or not.
                preview.SetLearner(i + 1, learner.Character, skills);
            }
            
            // Only selected skills not already learned count toward the animation; any rarity
            // above zero picks Rare, so rarities 0 and 2 give Rare while all zeros give Normal.
            var skillSelections = skillSelector.Learners
                .SelectMany(l => l.Exchanges.Where(e => e.Selection && !e.Learned))
                .Select(e => e.Skill)
                .ToArray();
            if (skillSelections.Length > 0)
            {
                acceptAnimationType = skillSelections.Any(s => s.rarity > 0)
                    ? SkillSelectionAcceptDialog.AnimationType.Rare
                    : SkillSelectionAcceptDialog.AnimationType.Normal;
            }
            else
            {
                acceptAnimationType = null;
            }

            if (!TutorialData.GetTipsDisplayed(TutorialTipsType.SuccessExchangeReviewing))
            {
                // Marked as shown before the tutorial runs, so it is not offered again even if the
                // sequence is cut short.
                TutorialData.SetTipsDisplayed(TutorialTipsType.SuccessExchangeReviewing, true);

                var commentaries = new List<CommentaryData>
                {
                    new CommentaryData(new List<GameObject>{contentBase.gameObject}, false, true, CommentaryPosition.Bottom),
                    new CommentaryData("successExchangeReviewingGuide1", CommentaryPattern.String, true, false, CommentaryPosition.Bottom),
                    new CommentaryData(new List<GameObject>{okButton.gameObject}, false, true, CommentaryPosition.Bottom),
                    new CommentaryData("successExchangeReviewingGuide2", CommentaryPattern.String, true, false, CommentaryPosition.Upside)
                };

                var guideFingerData = new GuideFingerData()
                {
                    target = okButton.gameObject,
                    direction = GuideFingerData.Direction.Down
                };

                blockObject.enabled = true;
                
                // Waits for the first frame the dialog is no longer animating, lifts the blocker,
                // then chains the commentary and guide-finger dialogs and finally calls Ok as if
                // the player had pressed it.
                this.UpdateAsObservable()
                    .Where(_ => !NowAnimating)
                    .Take(1)
                    .DoOnCompleted(() => blockObject.enabled = false)
                    .ContinueWith(TutorialCommentaryDialog.OpenAsObservable(commentaries))
                    .ContinueWith(TutorialGuideFingerDialog.OpenAsObservable(guideFingerData))
                    .Subscribe(_ =>
                    {
                        Ok();
                    });
            }
        }

        public override void OnBackEvent()
        {
            Close(false);
        }

        private void Ok()
        {
            // No new skills were chosen, so there is nothing to animate and the dialog closes
            // straight away.
            if (!acceptAnimationType.HasValue)
            {
                Close(true);
                return;
            }
            
            SkillSelectionAcceptDialog
                .OpenAsObservable(acceptAnimationType.Value)
                .DoOnCompleted(() => Close(true))
                .Subscribe();
        }
    }
}
