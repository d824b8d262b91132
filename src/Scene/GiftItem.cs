/*
 * Fills one row of the gift list. Set takes the title from the master record behind the gift's
 * type and id, along with the description, then shows either a days-left warning for pending gifts
 * or the receive date for history entries. The receive button passes the gift and the button's
 * world position to OnReceiveButtonDelegate.
 */
using System;
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;


namespace Minerel.Scene
{
    public class GiftItem : MonoBehaviour
    {
        [SerializeField] GameObject iconRect;
        [SerializeField] Text title;
        [SerializeField] Text description;
        [SerializeField] Text expiredAt;
        [SerializeField] Text receivedAt;
        [SerializeField] Button receiveButton;

        Minerel.Model.Gift gift;

        /// <summary>
        /// Chooses between the history layout, with a received date and no button, and the pending
        /// layout, with an expiry warning and a receive button.
        /// </summary>
        public enum GiftItemType {
            HistoryItem,
            UnreceivedItem,
        }

        public GameObject IconRect
        {
            get
            {
                return iconRect;
            }
        }

        public Action<Minerel.Model.Gift, Vector3> OnReceiveButtonDelegate { get; set; }

        void Start()
        {
            // The delegate is read at click time, so it may be assigned after Start.
            receiveButton.OnOneClick(() =>
            {
                if (OnReceiveButtonDelegate != null)
                {
                    OnReceiveButtonDelegate(gift, receiveButton.transform.position);
                }
            });
        }

        public void Set(Minerel.Model.Gift giftModel, GiftItemType type)
        {
            gift = giftModel;

            string giftableName = string.Empty;
            var master = Minerel.Model.GiftableTypeHelper.GetMaster(giftModel.giftableType, giftModel.giftableId);
            // Point resources and items use their master title. Anything else is looked up as a
            // character by giftableId, and a missing character leaves the name empty.
            if (master is MasterPointResource)
            {
                giftableName = ((MasterPointResource)master).title;
            }
            else if (master is MasterItem)
            {
                giftableName = ((MasterItem)master).title;
            }
            else
            {
                var character = Minerel.Manager.Master.Character.Get(giftModel.giftableId);
                if (character != null)
                {
                    giftableName = character.GetCharacterProfile().FullName;
                }
            }

            title.text = string.Format(NonMonoSingleton<Localize>.I.Get("GiftItemTitle"), giftableName, giftModel.quantity);
            description.text = giftModel.description;

            // 有効日数計算
            DateTime createdAtDateTime = giftModel.CreatedAt.ToUniversalTime();
            // Both dates are cut to calendar days, so the difference counts day boundaries:
            // created at 23:00 and viewed at 01:00 the next day counts as 1.
            DateTime createdDay = new DateTime(createdAtDateTime.Year, createdAtDateTime.Month, createdAtDateTime.Day);
            DateTime today = TimeUtil.FromUnixTime(TimeManager.ClientTimeStamp);
            DateTime todayDay = new DateTime(today.Year, today.Month, today.Day);

            TimeSpan diffSpan = todayDay - createdDay;
            // Days left equal GiftMaxLimitDate minus the days elapsed, and nothing here stops the
            // result from reaching zero or going negative.
            expiredAt.text = string.Format(NonMonoSingleton<Localize>.I.Get("GiftExpiredWarning"), Minerel.Model.Gift.GiftMaxLimitDate - diffSpan.Days);

            if (type == GiftItemType.HistoryItem)
            {
                receivedAt.enabled = true;
                expiredAt.enabled = false;

				DateTime receivedAtDateTime = TimeUtil.FromUnixTime(long.Parse(giftModel.receivedAt)).ToUniversalTime();
				// The date, formatted as year/month/day, is appended after a space to whatever
				// text the label already holds.
				receivedAt.text += " " + receivedAtDateTime.ToString("yyyy/MM/dd");

				receiveButton.gameObject.SetActive(false);
            }
            else
            {
                receivedAt.enabled = false;
                expiredAt.enabled = true;

                receiveButton.gameObject.SetActive(true);
            }
        }

        public void EnableReceiveButton(bool isEnable)
        {
            receiveButton.gameObject.SetActive(isEnable);
        }
    }
}
