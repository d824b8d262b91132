/*
 * Shows a scene title by handing a non-null key to the LocalizeText and reapplying it.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel;

namespace Minerel.GUI
{
	public class SceneTitle : MonoBehaviour
	{
		[SerializeField]
		LocalizeText _titleText;

		public void SetTitle(string titleKey)
		{
			if (titleKey != null)
			{
				_titleText.key = titleKey;
				_titleText.Apply();
			}
		}
	}
}
