/*
 * Sets the story title label, logging and skipping when the Text reference is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.MatchResult
{
	public class RewardStoryTitle : MonoBehaviour
	{
		[SerializeField] private Text title;

		public void SetTitle(string text)
		{
			if (this.title == null)
			{
				Debug.LogError("text is null");
				return;
			}

			this.title.text = text;
		}

	}
}
