/*
 * Shows one drawn character as a cell in the multi-result grid. SetCharacter stores the model,
 * fills the icon, level, name and class text, and shows or hides the new badge and scenario button
 * together. Start wires two click handlers that read the stored model when clicked, so they act on
 * whichever character was set last. The scenario button opens the character's first-encounter
 * episode as an additive scene, and the icon's button opens the character detail scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI {
    public class GachaResultCharacterListItem : MonoBehaviour {

		[SerializeField]
		private PrefabPresenter characterIconPresenter;
		private CharacterListItem characterListItem;
		private CharacterListItem CharacterListItem { 
			get {
				// Looked up once on first access and cached, so the presenter's content must exist
				// by then.
				if (characterListItem == null) {
					characterListItem = characterIconPresenter.Content.GetComponent<CharacterListItem>();
				}
				return characterListItem;
			}
		}

		[SerializeField]
		private CharacterLevel characterLevel;

		[SerializeField]
		private Text characterClassName;

		[SerializeField]
		private Text characterName;

		[SerializeField]
		private GameObject newIcon;

		[SerializeField]
		private Button scenarioButton;

		public void Start() {
			scenarioButton.OnOneClick(() => {
				// Clicks before SetCharacter, or for a character that is not new, do nothing;
				// SetNewImageEnable also hides the button in that case.
				if(model == null || !model.isNew) {
					return;
				}

				int episodeId = model.CharacterMaster.firstTimeEncounterEpisodeId;

				var charageki = Minerel.Manager.Master.Episode.Get(episodeId);

				// An episode id missing from the master table is logged and the click is ignored.
				if (charageki == null) {
					Debug.LogErrorFormat("エピソードが再生できませんでした。 episodeId = {0}", episodeId);
					return;
				}

				var param = new Charageki.Data.CharagekiParameter();
				param.File = charageki.scriptName;
				param.Label = charageki.startLabel;
				SceneBase<Scene.CharagekiMainScene, Charageki.Data.CharagekiParameter>.ChangeScene(param, SceneOption.Additive);

			});

			// The handler passes the model held at click time, not the one held when Start ran.
			characterIconPresenter.GetContent<CharacterListItem>((t) => {

				t.GetButton().OnOneClick(() => {
					Scene.CharacterDetailScene.ChangeScene(model, true);
				});


			});

		}

        Model.Character model;
        public void SetCharacter(Model.Character character) {

            model = character;
            characterIconPresenter.GetContent<CharacterListItem>((t) => {
                t.SetCharacter(character);
            });
            
			characterLevel.SetCharacter(character);

			characterName.text = character.ProfileMaster.FullName;
			characterClassName.text = character.CharacterMaster.asKnownAs;

			SetNewImageEnable(character.isNew);


		}

		void SetNewImageEnable(bool enable) {
			newIcon.SetActive(enable);
			scenarioButton.gameObject.SetActive(enable);
		}

    }
}
