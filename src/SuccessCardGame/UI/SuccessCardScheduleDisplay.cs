/*
 * Builds and shows the story schedule: one section item per section of the current story, with a
 * background strip per month beneath. Open rebuilds the lists only when no section has been
 * recorded yet or the recorded one is no longer current, so reopening within one section reuses
 * the built items. Init also records the current section and scrolls to the right end when it
 * finds one.
 */
using System.Linq;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardScheduleDisplay : MonoBehaviour
    {
        [SerializeField]
        private SuccessCardSectionDisplayItem _displayItem;
        [SerializeField]
        private SuccessCardScheduleMonthBgItem _bgItem;
        [SerializeField]
        private Transform _displayItemList;
        [SerializeField]
        private Transform _bgItemList;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _closeTapArea;
        [SerializeField]
        private ScrollRect _scrollRect;

        private SuccessSection _displaySection;

        private void Awake()
        {
            _closeTapArea.OnOneClick(Close);
            _closeButton.OnOneClick(Close);
        }

        private void Init()
        {
            var sectionList = Minerel.Manager.Master.SuccessSection.GetByStoryId(PersistentSingleton<SuccessCardManager>.I.StoryId);
            // The odd flag alternates across every month of every section and is not reset per
            // section, so the backgrounds keep striping across section borders.
            bool odd = true;
            int lastMonth = 0;
            GameObjectUtil.DestroyChild(_displayItemList);
            GameObjectUtil.DestroyChild(_bgItemList);
            foreach (var section in sectionList)
            {
                var now = PersistentSingleton<SuccessCardManager>.I.CheckCurrentSectionById(section.id);
                
                SuccessCardSectionDisplayItem displayItem = Instantiate(_displayItem, _displayItemList);
                // lastMonth is the last month of the previous section, or 0 before the first
                // section; the item uses it to leave out a month that repeats across the border.
                displayItem.Init(section, now, lastMonth);
                displayItem.gameObject.SetActive(true);

                if (now)
                {
                    _displaySection = section;
                    _scrollRect.horizontalNormalizedPosition = 1;
                }

                for (int i = 0; i < section.Months.Count; i++)
                {
                    SuccessCardScheduleMonthBgItem bgItem = Instantiate(_bgItem, _bgItemList);
                    bgItem.Init(odd);
                    bgItem.gameObject.SetActive(true);
                    odd = !odd;
                }
                lastMonth = section.Months.Last().month;
            }
            // The templates sit under the lists and are hidden after cloning. Both lists are
            // cleared on each rebuild.
            _bgItem.gameObject.SetActive(false);
            _displayItem.gameObject.SetActive(false);
        }

        public void Open()
        {
            // A null _displaySection also covers the case where Init found no current section, so
            // every Open then rebuilds.
            if (_displaySection == null || !PersistentSingleton<SuccessCardManager>.I.CheckCurrentSectionById(_displaySection.id))
            {
                // セクションが進んでたら開きなおす
                Init();
            }
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
