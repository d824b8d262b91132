/*
 * Base view of the success preparation screen that exposes a serialized title and shows or hides
 * itself, through an AnimCollector when one is attached.
 */
using UnityEngine;

using Minerel;
using Minerel.GUI;

namespace Minerel
{
	namespace Scene.SuccessPreparation
	{
		// 成功の編成全体の制御
		public class SuccessPreparationView : MonoBehaviour
		{
			[SerializeField] private string         titleName;

			public string TitleName { get { return titleName; } }

			public virtual void Show()
			{
				gameObject.SetActive(true);

				AnimCollector animCollector = GetComponent<AnimCollector>();
				if (animCollector != null) {
					animCollector.Play(false);
				}
			}

			public virtual void Hide()
			{
				AnimCollector animCollector = GetComponent<AnimCollector>();
				if (animCollector != null) {
					// With an AnimCollector attached, Hide only plays it reversed and does not
					// deactivate the object here.
					animCollector.Play(true);
				} else {
					gameObject.SetActive(false);
				}
			}
		}
	}
}
