/*
 * Shows the outcome of one card game section and lets the player choose the next step. SceneStart
 * fills the section number, the title and the card and bonds scores from SuccessCardManager's
 * current game. It shows the claim button once the game has a result, or the abort and next
 * buttons while it is unfinished. Claim records the game into the session and resets the manager
 * before going to skill selection. Abort goes there without recording, and next starts another
 * section in the card scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;
using Minerel.Model;
using Minerel.Model.Master;
using Minerel.Manager;
using Minerel.Success.Data;

namespace Minerel.Scene
{
    [TipsTag("success")]
    [SceneManifest("SuccessSectionClear")]
    public class SuccessSectionClearScene : SceneBase<SuccessSectionClearScene, StorySession>
    {
        StorySession session;
        [SerializeField]
        private Button claimButton;
        [SerializeField]
        private Button abortButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Text sectionPartText;
        [SerializeField]
        private Text sectionTitleText;

        [SerializeField]
        private Text powerText;
        [SerializeField]
        private Text speedText;
        [SerializeField]
        private Text techniqueText;

        [SerializeField]
        private Text powerBonsText;
        [SerializeField]
        private Text speedBonsText;
        [SerializeField]
        private Text techniqueBonsText;

        void Start()
        {
            claimButton.OnOneClick(() =>
            {
                // The manager's score and result are handed to the session before the Reset call
                // that follows.
                session.FinishCardGame(SuccessCardManager.I.GameScore, SuccessCardManager.I.GameResult);
                SuccessCardManager.I.Reset();
                SuccessSkillSelectionScene.ChangeScene(session);
            });

            abortButton.OnOneClick(() =>
            {
                SuccessSkillSelectionScene.ChangeScene(session);
            });

            nextButton.OnOneClick(()=>
            {
                SuccessCardManager.I.StartSection();
                SuccessCardScene.ChangeScene(session);
            });
        }

        public override void SceneBackKeyDelegate()
        {
        }

        public override void SceneStart(StorySession session)
        {
            this.session = session;
            
            // With no session, the buttons and texts keep their prefab state.
            if (session == null) { return; }

            var storyId = session.Story.storyId;
            var sections = Manager.Master.SuccessSection.GetByStoryId(storyId);

            var currentSectionNumber = SuccessCardManager.I.Section;
            // Any status other than Unfinished counts as cleared, so the claim button is never
            // shown together with abort and next.
            var cleared = (SuccessCardManager.I.GameResult != StoryResultStatus.Unfinished);
            claimButton.gameObject.SetActive( cleared );
            abortButton.gameObject.SetActive( !cleared);
            nextButton.gameObject.SetActive( !cleared);

            sectionPartText.text = currentSectionNumber.ToString();
            sectionTitleText.text = sections.Find(a => a.sectionNumber == currentSectionNumber).title;

            var score = SuccessCardManager.I.GameScore;
            
            powerText.text = score.CardScore.Power.ToString();
            speedText.text = score.CardScore.Speed.ToString();
            techniqueText.text = score.CardScore.Technique.ToString();

            powerBonsText.text = score.BondsEvidence.Power.ToString();
            speedBonsText.text = score.BondsEvidence.Speed.ToString();
            techniqueBonsText.text = score.BondsEvidence.Technique.ToString();
        }
    }
}
