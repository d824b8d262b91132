/*
 * Displays one point reward row with its icon, its required points plus the score unit, and its
 * name followed by the quantity. Failures are logged and not thrown.
 */
using System;
using UnityEngine;
using Minerel.GUI;

namespace Minerel.Scene
{
	public class RankingPointRewardElement : MonoBehaviour
	{
		[SerializeField, NotNull]
		private UnityEngine.UI.Text rewardName;

		[SerializeField, NotNull]
		private GiftableObjectIcon rewardIcon;

		[SerializeField, NotNull]
		private UnityEngine.UI.Text requiredPoint;

		private void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void SetData(string giftableType, int giftableId, int quantity, string name, int point)
		{
			try
			{
				rewardIcon.Set(giftableType, giftableId);
				requiredPoint.text = point.ToString() + Localize.I.Get("RankingScoreUnit");
				// For example, name "Coin" with quantity 3 reads "Coin x 3".
				rewardName.text = name + " x "+quantity.ToString();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
