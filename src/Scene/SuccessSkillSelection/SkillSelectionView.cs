/*
 * Edits one learner's skill selection at a time, with moves between learners, cancel, accept and a
 * reset of the current learner. SetLearnerIndex picks the learner, binds the exchange list and
 * snapshots its selections; cancel restores that snapshot, accept keeps the edits, and both raise
 * OnBacked. List selections, band moves and resets all call Renew, which redraws the band, the
 * held resource and the list. Setup must come first, since every method reads the stored
 * SkillSelector.
 */
using System;
using System.Linq;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class SkillSelectionView : MonoBehaviour
    {
        [SerializeField]
        SelectedLearnerBand learnerBand;

        [SerializeField]
        ExchangeResourcePart currentResourcePart;

        [SerializeField]
        ExchangeList exchangeList;

        [SerializeField]
        Button cacnelButton;

        [SerializeField]
        Button acceptButton;

        [SerializeField]
        Button resetButton;

        public event Action OnBacked;

        SkillSelector context;
        int currentLearnerIndex;
        bool[] backupSelections;

        void Start()
        {
            // Cancel writes back the selections from the last SetLearnerIndex, so selections
            // changed by a reset since then are overwritten too.
            cacnelButton.OnOneClick(() =>
            {
                LoadBackup();
                if (OnBacked != null)
                {
                    OnBacked();
                }
            });

            acceptButton.OnOneClick(() =>
            {
                if (OnBacked != null)
                {
                    OnBacked();
                }
            });

            resetButton.OnClick(() =>
            {
                var argument = new OkCancelDialog.Argument();

                argument.title = Localize.I.Get("SuccessCharacterSkillSelectionResetDialogTitle");
                argument.description = Localize.I.Get("SuccessCharacterSkillSelectionResetDialogDescription");
                argument.okButton.se = "se_001";
                argument.okButton.text = Localize.I.Get("SuccessCharacterSkillSelectionResetDialogOk");

                OkCancelDialog.OpenAsObservable(argument)
                .Where(r => r)
                .Subscribe(_ =>
                {
                    // Only the learner on screen is reset, unlike the list view's reset of every
                    // learner.
                    context.Learners[currentLearnerIndex].Reset();
                    Renew();
                });
            });
            
            learnerBand.OnMove += (add) =>
            {
                // Moving past either end wraps round, and the new learner's selections become the
                // snapshot cancel returns to.
                SetLearnerIndex(currentLearnerIndex + add);
                Renew();
            }; 

            exchangeList.OnSelected += () =>
            {
                Renew();
            };
        }

        public void Setup(SkillSelector context)
        {
            this.context = context;
        }

        public void SetLearnerIndex(int index)
        {
            var numOfLearner = context.Learners.Length;
            // Wraps any index into range, e.g. with 3 learners -1 gives (-1 % 3 + 3) % 3 = 2 and 3
            // gives 0; at least one learner is required.
            currentLearnerIndex = (index % numOfLearner + numOfLearner) % numOfLearner;
            var learner = context.Learners[currentLearnerIndex];

            exchangeList.SetLearner(learner);
            // The snapshot is taken after each move, so cancel reverts only edits to the learner
            // currently shown.
            backupSelections = learner.Exchanges.Select(e => e.Selection).ToArray();
        }

        public void Renew()
        {
            learnerBand.SetLearner(context.Learners[currentLearnerIndex], currentLearnerIndex);
            currentResourcePart.SetResource(context.CurrentResource);

            exchangeList.Renew();
        }

        void LoadBackup()
        {
            var learner = context.Learners[currentLearnerIndex];
            // Restores by position, so it relies on the learner's Exchanges keeping the order and
            // count they had at the snapshot.
            for (int i = 0; i < backupSelections.Length; i++)
            {
                learner.Exchanges[i].SetSelection(backupSelections[i]);
            }
        }

        /// <summary>
        /// 選択可能で未選択のスキルのうち最初の1スキルを選択する
        /// 対象が無ければ選択は変えない
        /// </summary>
        public void SelectSomething()
        {
            var learner = context.Learners[currentLearnerIndex];
            // Any available, unselected exchange qualifies, learned or not, and Renew runs even
            // when nothing was selected.
            var selectTarget = learner.Exchanges.FirstOrDefault(e => e.Available && !e.Selection);
            if (selectTarget != null)
            {
                selectTarget.SetSelection(true);
            }

            Renew();
        }
    }
}
