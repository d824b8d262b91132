/*
 * Lets the player pick a recommended order type. The dialog closes with the chosen
 * OrderRecommendEnum value, or with None for the close button and the back key. While the tutorial
 * is unfinished, Start also opens a guide finger pointing down at the condition button, and when
 * that guide emits, the dialog closes with Condition.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Network;
using Minerel.Manager;
using Minerel.Tutorial;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.Dialog
{
	public class OrderRecommendDialog : DialogBase<OrderRecommendDialog, int, OrderRecommendEnum>
	{
		[SerializeField]
		Button closeButton;
		[SerializeField]
		Button conditionButton;
		[SerializeField]
		Button balanceButton;
		[SerializeField]
		Button flowerButton;
		[SerializeField]
		Button butterflyButton;
		[SerializeField]
		Button windButton;
		[SerializeField]
		Button moonButton;

		void Start()
		{
			// Each button maps to exactly one enum value; None means no choice was made.
			closeButton.OnOneClick(() => { Close(OrderRecommendEnum.None); });
			balanceButton.OnOneClick(() => { Close(OrderRecommendEnum.Balance); });
			conditionButton.OnOneClick(() => { Close(OrderRecommendEnum.Condition); });
			flowerButton.OnOneClick(() => { Close(OrderRecommendEnum.Flower); });
			butterflyButton.OnOneClick(() => { Close(OrderRecommendEnum.Butterfly); });
			windButton.OnOneClick(() => { Close(OrderRecommendEnum.Wind); });
			moonButton.OnOneClick(() => { Close(OrderRecommendEnum.Moon); });

		    // Guide display
		    if (!TutorialData.GetTutorialFinished())
		    {
                // Condition sort
                var pointData = new GuideFingerData();
		        pointData.direction = GuideFingerData.Direction.Down;
		        pointData.target = conditionButton.gameObject;
		        // The guide's result value is ignored. Any emission closes with Condition, the
		        // same outcome as tapping the condition button.
		        TutorialGuideFingerDialog.OpenAsObservable(pointData).Subscribe(res =>
		        {
		            Close(OrderRecommendEnum.Condition);
		        });
            }
        }

		public override void OnBackEvent()
		{
			// The back key matches the close button and closes with None.
			Close(OrderRecommendEnum.None);
		}
	}
}
