/*
 * Holds only serialized references to a canvas and a RectTransform.
 */
using UnityEngine;
namespace Minerel.Scene
{
	public class CharacterDetailRectGizmo : MonoBehaviour
	{
		[SerializeField]
		private Canvas uiCanvas = null;
		[SerializeField]
		private RectTransform uiRightGroupRect = null;
	}
}
