/*
 * Attaches an inspector-set struct value to a GameObject holding a Button.
 */
using UnityEngine;

namespace Minerel.Scene.CharacterList
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class ButtonType<T> : MonoBehaviour where T : struct
	{
		[SerializeField]
		private T type;

		public T Type => type;
	}
}
