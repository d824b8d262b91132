/*
 * Holds the data for one point reward row and shows it through one of two preset elements,
 * acquired or not acquired. The acquired flag decides which element is active and filled.
 */
using UnityEngine;

namespace Minerel.Scene
{
	public class RankingPointRewardElementBatch : MonoBehaviour
	{
		public struct Data
		{
			public string giftableType;
			public int giftableId;
			public int quantity;
			public string name;
			public int requiredPoint;
			public bool acquired;
		}

		[SerializeField, NotNull]
		private RankingPointRewardElement acquiredElement;

		[SerializeField, NotNull]
		private RankingPointRewardElement unacquiredElement;

		private void Awake()
		{
			SerializeFieldTest.NotNullTest(this);
		}

		public void SetData(Data data)
		{
			try
			{
				// Exactly one of the two elements is active, and only that one receives the data.
				acquiredElement.gameObject.SetActive(data.acquired);
				unacquiredElement.gameObject.SetActive(!data.acquired);

				if (data.acquired)
				{
					acquiredElement.SetData(data.giftableType, data.giftableId, data.quantity,
						data.name, data.requiredPoint);
				}
				else
				{
					unacquiredElement.SetData(data.giftableType, data.giftableId, data.quantity,
						data.name, data.requiredPoint);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
