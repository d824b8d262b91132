/*
 * Lists the skill exchanges for one story in a recycling scroll list, tagging each with the
 * starting team members who have that skill as a non-inborn skill. Show stores the story and team
 * and builds the list; changing tab rebuilds it, and the change button flips between two item
 * layouts and redraws the visible items.
 */
using System.Linq;
using Minerel.Dialog.StoryInformation;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Dialog
{
    public class StoryInformationDialog : DialogBase<StoryInformationDialog, int, Unit>
    {
        private const int TabMenuAll = 0;
        private const int TabMenuPickup = 1;

        [SerializeField]
        private ScrollListPool scrollList;

        [SerializeField]
        private GameObject skillItemOrigin;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button changeButton;

        [SerializeField]
        private TabMenu tabMenu;

        [SerializeField]
        private GameObject leanersLabelObject;

        [SerializeField]
        private GameObject detailsLabelObjects;
        
        private int storyId;

        private Model.Character[] characters;

        private ItemData[] itemDatas;

        private bool altViewMode;

        private void Awake()
        {
            closeButton.OnOneClick(() => Close(Unit.Default));

            changeButton.OnClick(() => SetViewMode(!altViewMode));
            
            tabMenu.OnSelectionChanged.AddListener(Renew);

            skillItemOrigin.SetActive(false);
            // The pool calls this whenever a recycled item takes a new index, so itemDatas must
            // already match the count passed to SetItemCount.
            scrollList.OnShow += (i, go) =>
            {
                var frame = go.GetComponent<StorySkillListItem>();
                if (frame)
                {
                    frame.Init(itemDatas[i].exchange, itemDatas[i].characters);
                    frame.SetMode(altViewMode);
                }
            };
        }

        public override void Show(int storyId)
        {
            this.storyId = storyId;

            characters = Player.Team.Get.order.GetStartingMembers().Select(tc => tc.Character).ToArray();

            Renew();
        }

        private void Renew()
        {
            // The Pickup tab keeps only recommended exchanges; every other tab index shows all of
            // them.
            itemDatas = Master.SuccessPointExchange
                .Where(e => e.storyId == storyId && (tabMenu.SelectedIndex != TabMenuPickup || e.recommended))
                .OrderByDescending(e => e.skillId)
                .OrderByDescending(e => Master.Skill.Get(e.skillId).rarity)
                .Select(e => CreateItem(e))
                .ToArray();

            scrollList.SetItemCount(itemDatas.Length);
        }

        private ItemData CreateItem(SuccessPointExchange exchange)
        {
            var skillId = exchange.skillId;

            // Uses the team captured in Show, so team changes made while the dialog is open appear
            // only after Show runs again.
            var ownedCharacters = characters
                .Where(c => Master.CharacterSkill.GetByCharacterId(c.characterId)
                    .Any(s => !s.isInborn && s.skillId == skillId))
                .ToArray();

            var itemData = new ItemData()
            {
                exchange = exchange,
                characters = ownedCharacters
            };
            return itemData;
        }

        private void SetViewMode(bool altViewMode)
        {
            this.altViewMode = altViewMode;
            
            leanersLabelObject.SetActive(!altViewMode);
            detailsLabelObjects.SetActive(altViewMode);
            
            // With its default clear, Reflesh resets the scroll to the start and fires OnShow
            // again for the visible items so they pick up the new mode.
            scrollList.Reflesh();
        }

        private struct ItemData
        {
            public SuccessPointExchange exchange;
            public Model.Character[] characters;
        }
    }
}
