/*
 * Shows the user's remaining recovery time in this object's Text, checking every frame once a user
 * exists and rewriting the text only when the value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Minerel.Manager;

/// <summary>
/// Textにアクトの回復時間を表示する。
/// </summary>
public class ActRecoverTimeText : MonoBehaviour
{
	Text uitext;

	void Awake()
	{
	    this.uitext = this.gameObject.GetComponent<Text>();

		this.UpdateAsObservable()
			.Where(_ => !Player.User.IsNull())
	        .Select(_ => Player.User.Get.user.RemainingTime)
	        .DistinctUntilChanged()
	        .Subscribe(remainingTime => {
	            UpdateText(remainingTime);
	        });
	}

	void UpdateText(TimeSpan remainingTime)
	{
		// Only the Minutes and Seconds parts are passed to the localized format, so hours are
		// dropped: a TimeSpan of 1:05:30 is shown as 5 minutes and 30 seconds.
		this.uitext.text = string.Format(Minerel.NonMonoSingleton<Minerel.GUI.Localize>.I.Get("ActRecoverTimeFormat"), remainingTime.Minutes, remainingTime.Seconds);
	}
}
