/*
 * Writes three numbers into three shared text fields. They stand for power, speed and technique
 * for a card score or bonds evidence, and for bronze, silver and gold counts for a treasure box;
 * each call overwrites what an earlier call wrote.
 */
using Minerel.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessCardScoreDisplay : MonoBehaviour
    {
        [SerializeField]
        private Text _pointPowerOrBronzeBox;
        [SerializeField]
        private Text _pointSpeedOrSilverBox;
        [SerializeField]
        private Text _pointTechiqueOrGoldBox;

        public void UpdateToSuccessCardScore(SuccessCardScore score, bool setZeroToEmpty = false)
        {
            // With setZeroToEmpty true a zero stat shows as blank, e.g. Power 0 gives an empty
            // label while Speed 5 still shows 5; by default zero is written as 0.
            _pointPowerOrBronzeBox.text = score.Power == 0 && setZeroToEmpty ? string.Empty : score.Power.ToString();
            _pointSpeedOrSilverBox.text = score.Speed == 0 && setZeroToEmpty ? string.Empty : score.Speed.ToString();
            _pointTechiqueOrGoldBox.text = score.Technique == 0 && setZeroToEmpty ? string.Empty : score.Technique.ToString();
        }

        public void UpdateToSuccessBondsEvidence(SuccessBondsEvidence bondsEvidence)
        {
            _pointPowerOrBronzeBox.text = bondsEvidence.Power.ToString();
            _pointSpeedOrSilverBox.text = bondsEvidence.Speed.ToString();
            _pointTechiqueOrGoldBox.text = bondsEvidence.Technique.ToString();
        }

        public void UpdateToTreasureBox(SuccessTreasureBox treasureBox)
        {
            _pointPowerOrBronzeBox.text = treasureBox.Bronze.ToString();
            _pointSpeedOrSilverBox.text = treasureBox.Silver.ToString();
            _pointTechiqueOrGoldBox.text = treasureBox.Gold.ToString();
        }
    }
}
