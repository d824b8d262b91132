/*
 * Shows three stat rows for the current batter or pitcher, read from their history at a given
 * at-bat serial number. Record pairs a label Text and a value Text, and skips either one if it is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData = Minerel.Match.Data.Game;
using static Minerel.PersistentSingleton<Minerel.Manager.ResourceManager>;
using ResourceManager = Minerel.Manager.ResourceManager;

namespace Minerel.Match.UI
{
    public class UITodaysPerformance : MonoBehaviour {
        [SerializeField]
        private Record[] records = new Record[3];

        [System.Serializable]
        public class Record {
            [SerializeField]
            private Text name;
            [SerializeField]
            private Text val;

            public void Set(string name, string val) {
                if (this.name != null) {
                    this.name.text = name;
                }

                if (this.val != null) {
                    this.val.text = val;
                }
            }
        }

        public void SetActive(bool val) {
            gameObject.SetActive(val);
        }

        public void SetBatter(Data.Member batter, int atBatSerialNum) {
            var result = batter.battingHistory.GetResult(atBatSerialNum);
            // Batter rows are at-bats, hits and runs scored. The third row takes its value from
            // the result's rbi field.
            records[0].Set("打数", result.numOfAtBat.ToString());
            records[1].Set("安打数", result.numOfHits.ToString());
            records[2].Set("得点数", result.rbi.ToString());
        }

        public void SetPitcher(Data.Member pitcher, int atBatSerialNum) {
            var result = pitcher.pitchingHistory.GetResult(atBatSerialNum);
            // Pitcher rows are strikeouts, hits allowed and runs allowed.
            records[0].Set("奪三振", result.numOfStrikeout.ToString());
            records[1].Set("被安打", result.numOfHits.ToString());
            records[2].Set("失点数", result.numOfScoresLost.ToString());
        }
    }
}
