/*
 * Shows the skill check screen for the current team. Show fills the character list in team order
 * and hides the header's act info, and Hide restores it. Picking a character passes that character
 * and the selected story's id to the skill list.
 */
using UnityEngine;

using System.Linq;

using Minerel.GUI;
using Minerel.Model;

namespace Minerel.Scene.SuccessPreparation
{
    public class SkillCheckView : SuccessPreparationView
    {
        [SerializeField]
        private SkillCheckCharacterList characterList;
        [SerializeField]
        private SkillCheckSkillList skillList;

        private Minerel.Model.Character[] characters;

        private void Awake()
        {
            // The index points into the characters array that Show fills, so it only resolves once
            // Show has run.
            characterList.OnSelected += index =>
            {
                var story = Minerel.Success.SuccessManager.I.SelectedStory.Value;
                // With no selected story the id becomes 0, and only exchange rows with story id 0
                // would then match.
                int storyId = (story == null) ? 0 : story.storyId;

                skillList.SetCharacter(characters[index], storyId);
            };
        }

        public override void Show()
        {
            base.Show();

            var header = gameObject.scene.GetComponent<CommonHeader>();
            header.ActInfo.gameObject.SetActive(false);

            characters = (
                from t in Manager.Player.Team.Get.order.characters
                select t.Character
            ).ToArray();

            characterList.SetCharacters(characters);
        }

        public override void Hide()
        {
            base.Hide();

            var header = gameObject.scene.GetComponent<CommonHeader>();
            header.ActInfo.gameObject.SetActive(true);
        }
    }
}
