/*
 * Draws one story section row in one of three states taken from the section's StateEnum. A
 * revealed but unplayable section shows the lock panel with its unlock condition and disables the
 * button. A read section shows the title with the reward accepted, and an unread one shows the
 * title, the new badge and the reward icon. Unlock and Lock are serialized groups of the row's
 * child objects; Lock switches the roots itself, while Unlock only sets their contents.
 * ItemIconPosition gives the world position of the reward icon.
 */
using System;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    public class StorySectionListItem : MonoBehaviour
    {
        [Serializable]
        public class Unlock
        {
            [SerializeField]
            GameObject newIcon;

            [SerializeField]
            Text chapterTitle;

            [SerializeField]
            GameObject rewardItem;

            [SerializeField]
            GameObject giftIconPrefab;

            [SerializeField]
            public GameObject itemIcon;

            [SerializeField]
            GameObject rewardAccepted;

            public void SetTitle(int sectionNumber, string title)
            {
                // The localized format string receives the section number as argument {0}, and two
                // spaces separate it from the title.
                string sectionNumberStr = string.Format(Localize.I.Get("StorySectionNumber"), sectionNumber);
                chapterTitle.text = sectionNumberStr + "  " + title;
            }

            public void SetNew()
            {
                newIcon.gameObject.SetActive(true);
            }

            public void SetReward(Model.Section.Reward reward)
            {
                // The icon is created under itemIcon, whose position ItemIconPosition returns.
                var gift = GameObjectUtil.InstantiateWith<GiftableObjectIcon>(giftIconPrefab, itemIcon.transform, null);
                gift.SetGiftItem(reward.giftableType, (int)reward.giftableId);
                rewardAccepted.gameObject.SetActive(false);
            }

            public void SetRewardAccepted()
            {
                rewardItem.gameObject.SetActive(false);
                rewardAccepted.gameObject.SetActive(true);
            }
        }

        [Serializable]
        public class Lock
        {
            [SerializeField]
            GameObject unlockRoot;

            [SerializeField]
            GameObject lockRoot;

            [SerializeField]
            Text chapterTitle;

            public void Set(int sectionNumber, Model.Section section)
            {
                unlockRoot.SetActive(false);
                lockRoot.SetActive(true);
                // With no unlock condition, the generic unlock text replaces the numbered title.
                if (section.unlock == null)
                {
                    chapterTitle.text = Localize.I.Get("StoryEventSectionUnlock");
                    return;
                }

                string sectionNumberStr = string.Format(Localize.I.Get("StorySectionNumber"), sectionNumber);
                chapterTitle.text = sectionNumberStr + "  " + MainSectionCondition(section);
            }

            private string MainSectionCondition(Model.Section section)
            {
                switch (section.unlock.MainStoryType)
                {
                    case Model.Section.Unlock.MainStory.LeagueRank:
                        var user = Manager.Player.User.Get.user;
                        uint youthRank = section.unlock.value1;
                        // The youth rank requirement is checked first; the yell shortfall is shown
                        // only once the rank is met.
                        if (user.youthRank < youthRank)
                        {
                            return string.Format(Localize.I.Get("StoryUnlockConditionYouthRank"), youthRank);
                        }
                        // The remaining yell is the requirement minus the current amount; for
                        // example, value2 1000 and yell 400 shows 600.
                        long yell = section.unlock.value2 - user.yell;
                        return string.Format(Localize.I.Get("StoryUnlockConditionYell"), yell);

                }
                // Unlock types other than LeagueRank fall back to the generic unlock text.
                return Localize.I.Get("StoryEventSectionUnlock");
            }
        }

        [SerializeField]
        private Unlock unlock_;

        [SerializeField]
        private Lock lock_;

        [SerializeField]
        private Button button;

        public void Set(int sectionNumber, string title, Model.Section section)
        {
            // States not listed here leave the row untouched, and only Revealed disables the
            // button.
            switch (section.StateEnum)
            {
                case Model.Section.State.Revealed:
                    // 進行不可
                    button.enabled = false;
                    lock_.Set(sectionNumber, section);
                    break;
                case Model.Section.State.Read:
                    // 進行済み
                    unlock_.SetTitle(sectionNumber, title);
                    unlock_.SetRewardAccepted();
                    break;
                case Model.Section.State.Unread:
                    // 進行中
                    unlock_.SetTitle(sectionNumber, title);
                    unlock_.SetNew();
                    unlock_.SetReward(section.reward);
                    break;
            }
        }

        public void OnClick(Action action)
        {
            // This must run after Set, because a row disabled as Revealed never gets the action.
            if (!button.enabled)
            {
                return;
            }
            button.OnOneClick(action);
        }

        public Vector3 ItemIconPosition()
        {
            return unlock_.itemIcon.transform.position;
        }
    }
}
