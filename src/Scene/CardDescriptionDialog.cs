/*
 * Shows a character's profile text: school year, throwing and batting hand, batting and pitching
 * form titles, and description. Show fills the Text fields from the character's profile and
 * character masters, and the close button and back both close with true.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene {
    public class CardDescriptionDialog : DialogBase<CardDescriptionDialog, Character, bool> {
        Character argument;

        [SerializeField] Text schoolYear;
        [SerializeField] Text handStyle;
        [SerializeField] Text batterForm;
        [SerializeField] Text pitchingForm;
        [SerializeField] Text description;

        [SerializeField]
        Button closeButton;

        void Start() {
            this.closeButton.OnOneClick(() => {
                Close(true);
            });
        }

        public override void Show(Character arg) {
            this.argument = arg;
            var profileMaster = this.argument.ProfileMaster;

            var characterMaster = this.argument.CharacterMaster;

            // If either master is missing, Show returns and the texts keep whatever they held
            // before.
            if (profileMaster == null || characterMaster == null) {
                return;
            }
            // The localized format receives the school grade as {0} and the class as {1}.
            this.schoolYear.text = string.Format(Localize.I.Get("SchoolYearFormat"), profileMaster.schoolGrade, profileMaster.schoolClass);
            // Localization keys are built by appending each hand value to a fixed prefix, and the
            // two localized texts are joined with no separator.
            this.handStyle.text = Localize.I.Get($"Throwing{characterMaster.throwingHand}") + Localize.I.Get($"Batting{characterMaster.battingHand}");
            var batterFormMaster = Master.BattingForm.Get(characterMaster.battingFormId);
            var pitcherFormMaster = Master.ThrowingForm.Get(characterMaster.throwingFormId);
            // A missing form master clears the text so an earlier character's form is not left
            // showing.
            if (batterFormMaster != null) {
                this.batterForm.text = batterFormMaster.title;
            } else {
                this.batterForm.text = string.Empty;
            }
            if (pitcherFormMaster != null) {
                this.pitchingForm.text = pitcherFormMaster.title;
            } else {
                this.pitchingForm.text = string.Empty;
            }

            this.description.text = profileMaster.description;
        }

        public override void OnBackEvent() {
            Close(true);
        }
    }
}
