/*
 * Exposes three inspector-assigned references, a material holder object, the action point text and
 * the versus animator, as read-only properties for other scripts to use.
 */
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.GUI;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public class MatchVsButton : MonoBehaviour
	{
		[SerializeField] private GameObject objectHasShaderReplaceMaterial = null;
		public GameObject ObjectHasShaderReplaceMaterial => this.objectHasShaderReplaceMaterial;

		[SerializeField] private Text actionPoint = null;
		public Text ActionPoint => this.actionPoint;

        [SerializeField] private Animator vsAnimator = null;
        public Animator VsAnimator => this.vsAnimator;
    }
}
