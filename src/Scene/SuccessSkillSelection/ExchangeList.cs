/*
 * Builds and refreshes the scrolling list of skill exchanges for a Learner. SetLearner replaces
 * any old rows with one ExchangePart per exchange, forwards each row's selection to this list's
 * OnSelected event and toggles a shared info panel on request. Renew must come after SetLearner,
 * because it reads the stored learner to recount and redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model.Master;
using Minerel.Success.SkillSelection;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class ExchangeList : MonoBehaviour
    {
        private const string SkillInfoTemplate = "【{0}】\n{1}";
        [SerializeField]
        private RectTransform contentBase;
        [SerializeField]
        private GameObject exchangePartOrigin;
        [SerializeField]
        private Text availableSkillsText;
        [SerializeField]
        private GameObject skillInfo;
        [SerializeField]
        private Text skillInfoText;
        [SerializeField]
        private ScrollRect scrollRect;

        private List<ExchangePart> exchangeParts = new List<ExchangePart>();
        private Learner learner;
        public event Action OnSelected;

        void Start()
        {
            // Only a template that lives in a scene is deactivated; a prefab asset has an invalid
            // scene and is left as it is.
            if (exchangePartOrigin.scene.IsValid())
            {
                exchangePartOrigin.SetActive(false);
            }

            skillInfo.SetActive(false);
        }

        public void SetLearner(Learner learner)
        {
            this.learner = learner;

            Clear();
            foreach (var e in learner.Exchanges)
            {                
                var exchangePart = GameObjectUtil.InstantiateWith<ExchangePart>(exchangePartOrigin, contentBase);
                exchangePart.gameObject.SetActive(true);
                exchangePart.SetExchange(e);
                exchangePart.OnSelected += () => OnSelected();
                // A null skill closes the shared panel; any other skill shows its title in
                // brackets above its description.
                exchangePart.OnSkillInformationRequested += (Skill skill) => {
                    if (skill == null) {
                        // 非表示状態に
                        skillInfo.SetActive(false);
                    }
                    else
                    {
                        skillInfo.SetActive(true);
                        skillInfoText.text = string.Format(SkillInfoTemplate, skill.title, skill.description);
                    }
                };
                exchangeParts.Add(exchangePart);
            }
            {
                // Moves the content back to the top and stops any scroll inertia left over from
                // the previous list.
                var pos = scrollRect.content.anchoredPosition;
                pos.y = 0;
                scrollRect.content.anchoredPosition = pos;
                scrollRect.StopMovement();
            }
        }

        public void Renew()
        {
            availableSkillsText.text = learner.Exchanges
                .Count(e => e.Available && !e.Learned && !e.Selection).ToString();
            foreach (var e in exchangeParts)
            {
                e.Renew();
            }
        }

        public void Clear()
        {
            foreach (var e in exchangeParts)
            {
                // Destroy takes effect at the end of the frame, but the list is emptied at once,
                // so Renew no longer reaches the old rows.
                Destroy(e.gameObject);
            }
            exchangeParts.Clear();
        }
    }
}
