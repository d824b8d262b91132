/*
 * Runs the success story list scene, switching among three panels: chapters, a section panel for
 * one chapter, and a partner section panel for a chapter and partner. ShowSection and
 * ShowPartnerSection fill their panel before activating it. The back key steps from partner
 * section to section to chapter, and leaves the scene from the chapter panel.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model.StoryListSuccess;
using Minerel.Network;
using Minerel.Network.StoryListSuccess;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
    [SceneManifest("StoryListSuccess")]
    public class StoryListSuccessScene : SceneBase<StoryListSuccessScene>
    {
        public enum ViewMode
        {
            Chapter,
            Section,
            PartnerSection,
        }

        private ViewMode viewMode;

        [SerializeField] CommonHeader commonHeader;
        [SerializeField] SuccessChapterMode chapter;
        [SerializeField] SuccessSectionMode section;
        [SerializeField] SuccessPartnerSectionMode partnerSection;

        public override void SceneStart()
        {
            commonHeader.SetTitle("StoryListSuccessTitle");
            // Only the chapter panel is activated here. viewMode already holds Chapter as the
            // enum's first value, so back leaves the scene from this state.
            chapter.gameObject.SetActive(true);
        }

        public void ShowChapter()
        {
            SetViewMode(ViewMode.Chapter);
        }

        public void ShowSection(Chapter chapter)
        {
            section.Show(chapter);
            SetViewMode(ViewMode.Section);
        }

        public void ShowPartnerSection(Chapter chapter, PartnerCharacter partner)
        {
            partnerSection.Show(chapter, partner);
            SetViewMode(ViewMode.PartnerSection);
        }

        private void SetViewMode(ViewMode nextMode)
        {
            // Exactly one of the three panels ends up active.
            viewMode = nextMode;
            chapter.gameObject.SetActive(viewMode == ViewMode.Chapter);
            section.gameObject.SetActive(viewMode == ViewMode.Section);
            partnerSection.gameObject.SetActive(viewMode == ViewMode.PartnerSection);
        }

        public override void SceneBackKeyDelegate()
        {
            switch (viewMode)
            {
                case ViewMode.PartnerSection: SetViewMode(ViewMode.Section); break;
                case ViewMode.Section: SetViewMode(ViewMode.Chapter); break;
                default: SceneManager.I.ChangePrevious(); break;
            }
        }
    }
}
