using System.Linq;
using Minerel.Manager;
using UniRx;
using UnityEngine;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	/// <summary>
	/// Passes the selected character to the Cinderella view.
	/// </summary>
	public class GachaPickupViewCinderellaTab: MonoBehaviour
	{
		[SerializeField] private Minerel.Scene.CharacterDetailCinderella cinderellaView;

		ReactiveProperty<Character> model = new ReactiveProperty<Character>();

		private void Start()
		{
			// Only non-null characters reach the view, and only while the tab is active.
			model.AsObservable().Where(a => a != null && gameObject.activeSelf)
			     .DistinctUntilChanged()
			     .Subscribe(cinderellaView.Set);
		}

		private void OnEnable()
		{
			// Each enable adds another subscription; none is disposed here.
			model.AsObservable()
			     .Where(a => a != null && gameObject.activeSelf)
			     .DistinctUntilChanged()
			     .Subscribe(cinderellaView.Set);
		}

		public void SetCharacter(Character character)
		{
			model.Value = character;
		}
	}
}
