/*
 * Fills the bonds-evidence animation from a summed score, one slot per stat, hiding slots whose
 * value is zero or negative.
 */
using Minerel.GUI;
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessEvidenceAnimationController : SuccessCardAnimationController
    {
        private const string KeyOfImagePower = "power";
        private const string KeyOfImageSpeed = "speed";
        private const string KeyOfImageTechnique = "technique";

        [SerializeField]
        private PrefabPresenter[] _evidenceItems;

        public void Init(SuccessBondsEvidence score)
        {
            // Example: Power 2, Speed 0, Technique 1 sets slots 0 and 2 with their image keys and
            // deactivates slot 1.
            if (score.Power > 0)
            {
                _evidenceItems[0].GetContent<SuccessBondsEvidenceController>(c => c.Set(score.Power, KeyOfImagePower));
            }
            else
            {
                _evidenceItems[0].gameObject.SetActive(false);
            }

            if (score.Speed > 0)
            {
                _evidenceItems[1].GetContent<SuccessBondsEvidenceController>(c => c.Set(score.Speed, KeyOfImageSpeed));
            }
            else
            {
                _evidenceItems[1].gameObject.SetActive(false);
            }

            if (score.Technique > 0)
            {
                _evidenceItems[2].GetContent<SuccessBondsEvidenceController>(c => c.Set(score.Technique, KeyOfImageTechnique));
            }
            else
            {
                _evidenceItems[2].gameObject.SetActive(false);
            }
        }
    }
}
