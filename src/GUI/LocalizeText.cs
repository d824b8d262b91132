/*
 * Fills the sibling Text with the localized string for key on Awake, on SetKey and when edited in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// ローカライズされたTextコンポーネントとして使用するコンポーネント
	/// </summary>
	[RequireComponent(typeof (Text))]
	public class LocalizeText : MonoBehaviour
	{
		public string key;
		private void Awake()
		{
			this.Apply();
		}
		private void OnValidate()
		{
			// Objects that are not in a valid scene, such as prefab assets, are skipped.
			if (!this.gameObject.scene.IsValid()) return;
			this.Apply();
		}
		public void SetKey(string key)
		{
			this.key = key;
			this.Apply();
		}
		public void Apply()
		{
			this.GetComponent<Text>().text = Localize.I.Get(this.key);
		}
	}
}
