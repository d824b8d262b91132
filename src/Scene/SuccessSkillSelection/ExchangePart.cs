/*
 * Shows one skill exchange as a selectable card and turns taps on it into selection changes on the
 * Exchange it holds. SetExchange stores the Exchange, and Renew then reads it to fill the skill
 * title, the cost panel and the learned mark, and to pick one of three backgrounds. A tap flips
 * the selection, and when the value really changed it raises OnSelected and plays either a
 * selection effect or a sound. The info button forwards the skill, or null when released, to
 * OnSkillInformationRequested.
 */
using System;
using DG.Tweening;
using Minerel.GUI;
using Minerel.Success.SkillSelection;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class ExchangePart : MonoBehaviour
    {
        [SerializeField]
        GameObject unavailableBase;

        [SerializeField]
        GameObject availableBase;

        [SerializeField]
        GameObject selectedBase;

        [SerializeField]
        PrefabPresenter skillLabelPresenter;

        [SerializeField]
        ExchangeResourcePart requireResourcePart;

        [SerializeField]
        GameObject learnedIndicator;

        [SerializeField]
        Button selectButton;

        [SerializeField]
        PushButton infoButton;

        [SerializeField]
        GameObject selectionEffectNormal;

        [SerializeField]
        GameObject selectionEffectRare;

        [SerializeField]
        private string selectSeName;

        [SerializeField]
        private string unselectSeName;

        Exchange exchange;

        public event Action OnSelected;

        public event Action<Model.Master.Skill> OnSkillInformationRequested;

        void Awake()
        {
            // Both effects start hidden, so a later selection shows one by activating it.
            selectionEffectNormal.SetActive(false);
            selectionEffectRare.SetActive(false);
        }

        void Start()
        {
            selectButton.OnClick(
                () =>
                {
                    // The value is read back after SetSelection instead of assumed, since the
                    // Exchange may keep its old selection. Only a real change raises OnSelected
                    // and gives feedback, and nothing here runs while OnSelected has no
                    // subscriber.
                    bool beforeSelection = exchange.Selection;
                    exchange.SetSelection(!beforeSelection);
                    if (OnSelected != null && beforeSelection != exchange.Selection)
                    {
                        OnSelected();
                        // Newly selecting an unlearned skill plays the effect matching its rarity,
                        // with any rarity above 0 counted as rare. Selecting an already learned
                        // skill, or clearing a selection, only plays a sound.
                        if (exchange.Selection && !exchange.Learned)
                        {
                            if (exchange.Skill.rarity > 0)
                            {
                                // Deactivating first makes the effect start again when it is still
                                // active from an earlier tap.
                                selectionEffectRare.SetActive(false);
                                selectionEffectRare.SetActive(true);
                            }
                            else
                            {
                                selectionEffectNormal.SetActive(false);
                                selectionEffectNormal.SetActive(true);
                            }
                        }
                        else if(exchange.Selection)
                        {
                            PersistentSingleton<Manager.AudioManager>.I.PlaySe(selectSeName);
                        }
                        else
                        {
                            PersistentSingleton<Manager.AudioManager>.I.PlaySe(unselectSeName);
                        }
                    }
                });

            infoButton.OnStateChanged.AddListener(
                (bool state) =>
                {
                   if (OnSkillInformationRequested != null)
                   {
                       // A pressed info button passes the skill and a released one passes null.
                       OnSkillInformationRequested(state ? exchange.Skill : null);
                       PersistentSingleton<Manager.AudioManager>.I.PlaySe("se_006");
                   }
                });
        }

        /// <summary>
        /// Only stores the Exchange and shows nothing until Renew is called; Renew and the click
        /// handler both need it set.
        /// </summary>
        public void SetExchange(Exchange exchange)
        {
            this.exchange = exchange;
        }

        public void Renew()
        {
            var skillTitle = this.skillLabelPresenter.GetContent<SkillTitle>();
            if (skillTitle != null)
            {
                skillTitle.SetSkill(exchange.Skill);
                skillTitle.SetInborn(false);
            }

            // A learned skill has no further cost, so the cost panel shows dashes instead of its
            // resource.
            if (exchange.Learned)
            {
                requireResourcePart.SetEmpty();
            }
            else
            {
                requireResourcePart.SetResource(exchange.RequireResource);
            }

            learnedIndicator.SetActive(exchange.Learned);

            var isAvailable = exchange.Available;
            var isselected = exchange.Selection;

            // Selection wins over availability and exactly one base is active: a selected exchange
            // shows selectedBase whatever Available is, and an unselected one shows availableBase
            // or unavailableBase by Available.
            this.unavailableBase.SetActive(!isselected && !isAvailable);
            this.availableBase.SetActive(!isselected && isAvailable);
            this.selectedBase.SetActive(isselected);

        }
    }
}
