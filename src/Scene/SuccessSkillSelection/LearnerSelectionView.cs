/*
 * Lists the learners of a SkillSelector as numbered slots and reports a picked slot, a submit, or
 * a confirmed reset of every learner. Awake gathers the SkillLearner children, Setup binds them to
 * learners by position, and Renew redraws each slot and the held resource from the SkillSelector,
 * so Setup must come before Renew. Picking a slot raises OnSelected with its zero-based index.
 */
using System;
using System.Linq;
using System.Runtime;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class LearnerSelectionView : MonoBehaviour
    { 
        [SerializeField]
        RectTransform skillLearnerList;

        [SerializeField]
        ExchangeResourcePart currentResourcePart;

        [SerializeField]
        Button submitButon;

        [SerializeField]
        Button resetButton;

        public event Action OnSubmited;

        public event Action<int> OnSelected;

        SkillSelector context;

        SkillLearner[] skillLearners;

        CharacterStatusList.Mode mode;

        void Awake()
        {
            // Slots come from the children in hierarchy order, and that order fixes both their
            // numbers and which learner each one gets.
            skillLearners = skillLearnerList.GetComponentsInChildren<SkillLearner>();
        }

        void Start()
        {
            submitButon.OnOneClick(() =>
            {
                if (OnSubmited != null)
                {
                    OnSubmited();
                }
            });

            resetButton.OnOneClick(() =>
            {
                var argument = new OkCancelDialog.Argument();

                argument.title = Localize.I.Get("SuccessAllSkillSelectionResetDialogTitle");
                argument.description = Localize.I.Get("SuccessAllSkillSelectionResetDialogDescription");
                argument.okButton.se = "se_001";
                argument.okButton.text = Localize.I.Get("SuccessAllSkillSelectionResetDialogOk");

                // Only an OK result passes the filter, so cancelling the dialog leaves every
                // selection unchanged.
                OkCancelDialog.OpenAsObservable(argument)
                .Where(r => r)
                .Subscribe(_ =>
                {
                    context.Reset();
                    Renew();
                });
            });

            for(int i = 0; i < skillLearners.Length; i++)
            {
                // Numbers shown are one-based while OnSelected reports the zero-based index, e.g.
                // the slot labelled 2 reports 1.
                skillLearners[i].SetNumber(i + 1);

                // A per-iteration copy is needed because the for loop variable is shared by all
                // iterations; capturing i would make every slot report the final count.
                var index = i;
                skillLearners[i].OnSelect += () =>
                {
                    if (OnSelected != null)
                    {
                        OnSelected(index);
                    }
                };
            }
        }

        public void Setup(SkillSelector context)
        {
            this.context = context;
            // Binds as many slots as both arrays allow, e.g. 5 learners and 4 slots binds only the
            // first 4 learners.
            for (int i = 0; i < context.Learners.Length && i < skillLearners.Length; i++)
            {
                skillLearners[i].Setup(context.Learners[i]);
            }
        }

        public void Renew()
        {
            for (int i = 0; i < skillLearners.Length; i++)
            {
                skillLearners[i].Renew();
            }

            currentResourcePart.SetResource(context.CurrentResource);
        }

        public void SwitchThumbnailMode()
        {
            // Each call advances to the next status mode and applies it to every slot's thumbnail.
            mode = CharacterStatusList.GetNextStatusMode(mode);
            foreach (var skillLearner in skillLearners)
            {
                skillLearner.SetThumbnailMode(mode);
            }
        }
    }
}
