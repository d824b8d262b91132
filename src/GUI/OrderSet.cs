/*
 * Keeps the order set rows under one list area. Each SetListItem or SetEmptyListItem call clones a
 * filled or empty row template, hands it the slot data and key, and tracks the clone so that
 * ResetListItem can destroy every tracked row before a redraw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minerel.GUI
{
	public class OrderSet : MonoBehaviour
	{
		[SerializeField] GameObject orderSetListArea;
		[SerializeField] GameObject orderSetListTemplate;
		[SerializeField] GameObject emptyOrderSetListTemplate;

		List<GameObject> orderSetList = new List<GameObject>();

		public void SetListItem( Scene.OrderSetScene.OrderSetTemplate setTemplate, string key )
		{
			var instance = GameObjectUtil.Instantiate( orderSetListTemplate, orderSetListArea.transform, null );

			var template = instance.GetComponent<OrderSetListTemplate>();

			// The key is assigned before DisplayCharacters because the fallback title there reads
			// OrderSetKey.
			template.OrderSetKey = key;
			template.DisplayCharacters( setTemplate );
			orderSetList.Add( instance );
			instance.SetActive( true );
		}

		public void SetEmptyListItem( Scene.OrderSetScene.OrderSetTemplate setTemplate, string key )
		{
			var instance = GameObjectUtil.Instantiate( emptyOrderSetListTemplate, orderSetListArea.transform, null );
			var template = instance.GetComponent<EmptyOrderSetListTemplate>();
			template.SetEmpty( setTemplate, key );
			orderSetList.Add( instance );
			instance.SetActive( true );
		}

		public void ResetListItem()
		{
			for ( var i = orderSetList.Count - 1; i >= 0; --i )
			{
				Destroy( orderSetList[i] );
			}

			orderSetList = new List<GameObject>();
		}
	}
}
