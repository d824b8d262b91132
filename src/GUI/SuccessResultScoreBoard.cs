/*
 * Writes a SuccessScore onto two sets of UI labels, one for the card score and one for the bonds
 * evidence, each split into power, speed and technique. SetScore is the only entry point, and it
 * keeps no state beyond the label references assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Success.Data;
using Minerel.SuccessCardGame;

namespace Minerel.GUI
{
    public class SuccessResultScoreBoard : MonoBehaviour
    {
        /// <summary>
        /// Groups the three labels of one score row, so that both rows are wired in the inspector
        /// with the same shape.
        /// </summary>
        [System.Serializable]
        public class ScoreTextSet
        {
            public Text powerText;
            public Text speedText;
            public Text techniqueText;
        }

        [SerializeField]
        private ScoreTextSet cardScoreTexts;
        [SerializeField]
        private ScoreTextSet bondsEvidenceTexts;

        public void SetScore(SuccessScore score)
        {
            // Each set and each label is checked on its own, so a board with unassigned labels
            // still fills the rest; the Unity object test on a Text is false for both null and
            // destroyed components.
            if (cardScoreTexts != null)
            {
                if (cardScoreTexts.powerText)
                {
                    cardScoreTexts.powerText.text = score.CardScore.Power.ToString();
                }
                if (cardScoreTexts.speedText)
                {
                    cardScoreTexts.speedText.text = score.CardScore.Speed.ToString();
                }
                if (cardScoreTexts.techniqueText)
                {
                    cardScoreTexts.techniqueText.text = score.CardScore.Technique.ToString();
                }
            }

            if (bondsEvidenceTexts != null)
            {
                if (bondsEvidenceTexts.powerText)
                {
                    bondsEvidenceTexts.powerText.text = score.BondsEvidence.Power.ToString();
                }
                if (bondsEvidenceTexts.speedText)
                {
                    bondsEvidenceTexts.speedText.text = score.BondsEvidence.Speed.ToString();
                }
                if (bondsEvidenceTexts.techniqueText)
                {
                    bondsEvidenceTexts.techniqueText.text = score.BondsEvidence.Technique.ToString();
                }
            }
        }
    }
}
