/*
 * Sets up one reward slot on the success result screen: it picks the chest sprites from the
 * treasure rank, shows the reward icon and count, and applies and displays a bonus percentage for
 * club budget rewards. Init must run first, since it hands the rank to the sound player and
 * prepares the icon. Open then drives the animator, and IsOpend lets a caller poll until the
 * opened state is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Model.Master;

namespace Minerel.Scene.SuccessResult
{
    public class SuccessResultTreasureItem : MonoBehaviour
    {
        private const string BonusTextTemplate = "{0}%\nup";

        [SerializeField]
        private GiftableObjectIcon giftableIcon;
        [SerializeField]
        private Text bonusText;

        [SerializeField]
        private Image treasureBoxUpper;
        [SerializeField]
        private Image treasureBoxBottom;
        [SerializeField]
        private Animator treasureAnimator;
        [SerializeField]
        private SuccessResultTreasureSoundPlayer soundPlayer;

        public void Init(EpisodeReward reward, int percentage)
        {
            // Ranks of zero or below keep whatever sprites the prefab already has.
            if (reward.treasureRank > 0)
            {
                var treasureBoxType = GetTreasureBoxType(reward.treasureRank);
                treasureBoxUpper.sprite = IconAtlasManager.I.GetTreasureBoxTop(treasureBoxType);
                treasureBoxBottom.sprite = IconAtlasManager.I.GetTreasureBoxBottom(treasureBoxType);
            }

            // The rank is stored on the sound player for its later lookup; nothing in this class
            // calls Play.
            soundPlayer.TreasureRank = reward.treasureRank;
            // Hidden by default; only SetBonus can show it again, and only for a club budget
            // reward.
            bonusText.gameObject.SetActive(false);
            var amount = reward.amount;
            switch (reward.rewardCategory)
            {
                case "SoulStoneSmall":
                    giftableIcon.SetPointResource(PointResourceType.SoulStoneSmall, reward.rewardId);
                    break;
                case "SoulStoneMedium":
                    giftableIcon.SetPointResource(PointResourceType.SoulStoneMedium, reward.rewardId);
                    break;
                case "SoulStoneLarge":
                    giftableIcon.SetPointResource(PointResourceType.SoulStoneLarge, reward.rewardId);
                    break;
                case "RecoverItem":
                    giftableIcon.SetItem(ItemType.RecoverItem, reward.rewardId);
                    break;
                case "ClubBudget":
                    giftableIcon.SetPointResource(PointResourceType.ClubBudget, reward.rewardId);
                    SetBonus(percentage);
                    // The percentage only scales amounts above one, and integer division
                    // truncates: 150 at 120 percent gives 18000 / 100 = 180, while an amount of 1
                    // stays 1.
                    if (amount > 1)
                    {
                        amount = (reward.amount * percentage) / 100;
                    }
                    break;
                case "PocketMoney":
                    giftableIcon.SetPointResource(PointResourceType.PocketMoney, reward.rewardId);
                    break;
                case "Character":
                    giftableIcon.SetCharacter(reward.rewardId);
                    // Character rewards pass a count of zero.
                    amount = 0;
                    break;
                case "GachaTicket":
                    giftableIcon.SetItem(ItemType.GachaTicket, reward.rewardId);
                    break;
                case "AwakeningMaterial":
                    giftableIcon.SetItem(ItemType.AwakeningMaterial, reward.rewardId);
                    break;
                case "Star":
                    giftableIcon.SetPointResource(PointResourceType.Star, reward.rewardId);
                    break;
                case "StarPiece":
                    giftableIcon.SetPointResource(PointResourceType.StarPiece, reward.rewardId);
                    break;
            }
            // Categories not listed leave the icon untouched but still set the amount.
            giftableIcon.SetAmount(amount);
        }

        public void Open()
        {
            treasureAnimator.SetBool("Open", true);
        }

        /// <summary>
        /// True only while the current state of layer 0 is the opened state, so it stays false
        /// until the animator has fully entered that state after Open.
        /// </summary>
        public bool IsOpend()
        {
            return (treasureAnimator.GetCurrentAnimatorStateInfo(0).IsName("SuccessTreasureBoxOpened"));
        }

        private void SetBonus(int percentage)
        {
            // A percentage of 100 or less means no bonus and leaves the text hidden; 120 shows
            // "20%" above "up" on two lines.
            if (percentage > 100)
            {
                bonusText.gameObject.SetActive(true);
                bonusText.text = string.Format(BonusTextTemplate, percentage - 100);
            }
        }

        private string GetTreasureBoxType(int treasureRank)
        {
            switch (treasureRank)
            {
                case 1:
                    return "Bronze";
                case 2:
                    return "Silver";
                case 3:
                    return "Gold";
                // Init only calls this for ranks above zero, so ranks above 3 reach here, and the
                // empty type is passed on to the atlas lookups as it is.
                default:
                    return string.Empty;
            }
        }
    }
}
