/*
 * Writes a resource cost into six text fields, card score and bonds evidence for each of power,
 * speed and technique, or blanks all six with a dash. ExchangePart uses it for one exchange's
 * cost, and both selection views use it for the resource currently held.
 */
using Minerel.Success.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene.SuccessSkillSelection
{
    public class ExchangeResourcePart : MonoBehaviour
    {
        const string EmptyText = "-";

        [SerializeField]
        Text powerPoint;

        [SerializeField]
        Text speedPoint;

        [SerializeField]
        Text techniquePoint;

        [SerializeField]
        Text powerBondsPoint;

        [SerializeField]
        Text speedBondsPoint;

        [SerializeField]
        Text techniqueBondsPoint;

        public void SetResource(ExchangeResource resource)
        {
            // Fields map one to one: cardScore fills the three point texts and bondsEvidence fills
            // the three bonds texts.
            powerPoint.text = resource.cardScore.Power.ToString();
            speedPoint.text = resource.cardScore.Speed.ToString();
            techniquePoint.text = resource.cardScore.Technique.ToString();
            powerBondsPoint.text = resource.bondsEvidence.Power.ToString();
            speedBondsPoint.text = resource.bondsEvidence.Speed.ToString();
            techniqueBondsPoint.text = resource.bondsEvidence.Technique.ToString();
        }

        public void SetEmpty()
        {
            // The dash replaces every number, so a learned exchange never shows a zero cost that
            // could read as free.
            powerPoint.text = EmptyText;
            speedPoint.text = EmptyText;
            techniquePoint.text = EmptyText;
            powerBondsPoint.text = EmptyText;
            speedBondsPoint.text = EmptyText;
            techniqueBondsPoint.text = EmptyText;
        }
    }
}
