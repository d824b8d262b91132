using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0612 // Obsolete.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.GUI
{
	/// <summary>
	/// Review request dialog
	/// </summary>
	public class ReviewDialog : DialogBase<ReviewDialog ,int, bool>
	{	

		const string saveKey = "AppVerForReview";	// Application version key;

		[SerializeField]
		GameObject	reviewObject;			// Screen to display when recommending an evaluation;

		[SerializeField]
		GameObject	acknowledgeObject;		// Screen displayed when rate or cancel is selected;

		[SerializeField]
		Button		closeButton;			// Close button;

		[SerializeField]
		Button		reviewButton;			// Evaluation button;

		[SerializeField]
		Button		cancelButton;			// Cancel button;
		
		/// <summary>
		/// Start
		/// </summary>
		void Start ()
		{
			closeButton.OnOneClick(() => Close(false));

			cancelButton.OnOneClick(() => Close(false));
			
			reviewButton.OnOneClick(() => {

				// The check is repeated on tap, so a version that was already reviewed just closes
				// with false.
				if (canShowReview() == true) {

					// The flag key includes the app version, so the prompt can come back after
					// each version change.
					PrefUtil.SetInt(string.Format("{0}_{1}", saveKey, Application.version),1);		// Since review has been done once, rewrite if 1;
					Application.OpenURL (GameDefine.ApplicationStoreUrl);

					Close (true);
					// The thank-you screen is switched in two seconds after the store link opens
					// and this dialog has closed.
					Observable.Timer (TimeSpan.FromSeconds (2.0f)).Subscribe(_ => {
						acknowledgeObject.SetActive (true);           // Open thank you object;
						reviewObject.SetActive (false);               // Close review object;
					});
				} else {
					Close(false);
				}

			});
		}

		// Whether the review has not yet been done for this version;
		public static bool canShowReview() {
			// A missing key reads as 0, so a version that was never flagged can show the prompt.
			return PrefUtil.GetInt(string.Format("{0}_{1}", saveKey, Application.version), 0) == 0;
		}

		public override void Show () 
		{
			// Every Show hides the thank-you screen.
			acknowledgeObject.SetActive(false);				   // Close thank you object;
		}

		/// <summary>
		/// Android Back Key
		/// </summary>
		public override void OnBackEvent()
		{
			Close(false);
		}
	}
}
