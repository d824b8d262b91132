/*
 * Passes a character to the Cinderella detail view through a reactive property. Only non-null
 * values that differ from the last one, arriving while this object is active, reach the view.
 * Start subscribes once for the component's lifetime. OnEnable adds a second subscription that is
 * replaced on every enable.
 */
using System.Linq;
using Minerel.Manager;
using UniRx;
using UnityEngine;
using Character = Minerel.Model.Character;

namespace Minerel.Scene
{
	public class GachaPickupViewCinderellaTab: MonoBehaviour
	{
		[SerializeField] private Minerel.Scene.CharacterDetailCinderella cinderellaView;

		ReactiveProperty<Character> model = new ReactiveProperty<Character>();

		private System.IDisposable enableSubscription;

		private void Start()
		{
			model.AsObservable().Where(a => a != null && gameObject.activeSelf)
			     .DistinctUntilChanged()
			     .Subscribe(cinderellaView.Set);
		}

		private void OnEnable()
		{
			// Each enable adds a subscription; it is disposed on disable.
			enableSubscription?.Dispose();
			enableSubscription = model.AsObservable()
			     .Where(a => a != null && gameObject.activeSelf)
			     .DistinctUntilChanged()
			     .Subscribe(cinderellaView.Set);
		}

		private void OnDisable()
		{
			// The field is cleared so the next OnEnable finds nothing left to dispose.
			enableSubscription?.Dispose();
			enableSubscription = null;
		}

		public void SetCharacter(Character character)
		{
			model.Value = character;
		}
	}
}
