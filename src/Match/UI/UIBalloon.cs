/*
 * Speech balloon: SetText writes the text and also shows the object, Clear empties the text
 * without hiding it, and SetActiveFalse hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Match.UI
{
	public class UIBalloon : MonoBehaviour
	{
		[SerializeField]
		private Text text;

		/// <summary>
		/// Uses activeInHierarchy, so this reads false while any parent is inactive.
		/// </summary>
		public bool IsActive { get { return gameObject.activeInHierarchy; } }

		public void SetText(string str)
		{
			if(text != null)
			{
				text.text = str;
			}

			gameObject.SetActive(true);
		}

		public void Clear()
		{
			if(text != null)
			{
				text.text = string.Empty;
			}
		}

		public void SetActiveFalse()
		{
			gameObject.SetActive(false);
		}
	}
}
