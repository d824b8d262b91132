/*
 * Shows the user's profile fields by polling Player.User each frame, and refreshes the texts only
 * once the user data exists and has changed to a different value.
 */
using UnityEngine;
using System;
using UniRx;
using UniRx.Triggers;
using Minerel.Model;
using Minerel.Manager;
using Minerel.GUI;
using UnityEngine.UI;

namespace Minerel.Scene {

	public class UserStatus : MonoBehaviour {

		[SerializeField] Text loginDayCount;
		[SerializeField] Text userIdText;
		[SerializeField] Text birthDay;
		[SerializeField] Text userRank;
		[SerializeField] Text userLocal;
		[SerializeField] Text userName;
		[SerializeField] Text userSchoolName;
		[SerializeField] Text userSchoolSuffixText;

		void Start() {
			this.UpdateAsObservable()
				.Where(_ => !Player.User.IsNull())
				.Select(_ => Player.User.Get)
				.DistinctUntilChanged()
				.Subscribe(a =>
					{
						userName.text = a.user.fullName;
						userSchoolName.text = a.user.schoolName;
						userSchoolSuffixText.text = a.user.SchoolSuffixString;

						userLocal.text = a.user.Local.title;
						userRank.text = a.user.youthRank.ToString();

						// The birthday comes from BirthdayManager rather than from the user
						// record, and is formatted with a localized pattern.
						birthDay.text = BirthdayManager.GetKantokuBirthdayDateTime().ToString(
							Localize.I.Get("KantokuBirthdayFormat"));
						// The "#,0" format adds group separators, so 1234567 becomes 1,234,567 in
						// a culture that uses commas.
						userIdText.text = a.user.id.ToString("#,0");
						loginDayCount.text = a.user.loginDaysCount.ToString();
					}
				);
		}
	}
}
