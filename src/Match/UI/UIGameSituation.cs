/*
 * Drives the match scoreboard: team initials and colour plates, the inning caption with its
 * top/bottom lamp, the running score, and lamps for balls, strikes, outs and occupied bases.
 * SetTeam reads Context.GameData once to place the player's and the rival's initials. SetInning
 * and SetGameSituation are then called as play goes on; SetGameSituation pulls the total score
 * from Context.GameData and passes outs and runners to the nested BallCount and BaseSituation
 * panels. Every inspector reference is null-checked: a missing one is either skipped silently or
 * logged with Debug.LogError, and the remaining parts still update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using Minerel.Match.Data;

namespace Minerel.Match.UI
{
    public class UIGameSituation : MonoBehaviour
    {

        // Inning
        [SerializeField]
        Text inningTitle;
        // Team
        [SerializeField]
        Text topTeamNameBlue;
        [SerializeField]
        Text topTeamNameRed;
        [SerializeField]
        Text bottomTeamNameBlue;
        [SerializeField]
        Text bottomTeamNameRed;
        [SerializeField]
        GameObject topTeamNameBgBlue;
        [SerializeField]
        GameObject topTeamNameBgRed;
        [SerializeField]
        GameObject bottomTeamNameBgBlue;
        [SerializeField]
        GameObject bottomTeamNameBgRed;
        // Score
        [SerializeField]
        Text topScore;
        [SerializeField]
        Text bottomScore;
        // ActiveLamp
        [SerializeField]
        GameObject topActiveLamp;
        [SerializeField]
        GameObject bottomActiveLamp;
        // GameInfo
        [SerializeField]
        BallCount ballCount;
        [SerializeField]
        BaseSituation baseSituation;

        /// <summary>
        /// Copied from Context.GameData in SetTeam, the only place in this class that writes it.
        /// </summary>
        bool isBatFirst;


        /// <summary>
        /// Inspector-wired lamp objects for the count display; each lamp is a whole GameObject
        /// switched on or off rather than a changed sprite.
        /// </summary>
        [System.Serializable]
        public class BallCount
        {
            [SerializeField]
            GameObject b1ON;
            [SerializeField]
            GameObject b2ON;
            [SerializeField]
            GameObject b3ON;
            [SerializeField]
            GameObject s1ON;
            [SerializeField]
            GameObject s2ON;
            [SerializeField]
            GameObject o1ON;
            [SerializeField]
            GameObject o2ON;

            /// <summary>
            /// アウトカウントをセット(ストライク・ボールの表示も更新)
            /// </summary>
            public void Set(int outCount)
            {
                // Strike and ball lamps are refreshed before the out check, so they still update
                // when either out lamp is missing.
                SetStrikeCount();
                SetBallCount();

                if(o1ON == null || o2ON == null)
                {
                    return;
                }

                // Only 1 and 2 light any out lamps. 0, 3 or any other value turns both off, so
                // outCount 3 shows an empty out row.
                if(outCount == 2)
                {
                    o1ON.SetActive(true);
                    o2ON.SetActive(true);
                }
                else if(outCount == 1)
                {
                    o1ON.SetActive(true);
                    o2ON.SetActive(false);
                }
                else
                {
                    o1ON.SetActive(false);
                    o2ON.SetActive(false);
                }
            }

            /// <summary>
            /// ストライクカウントをセット
            /// </summary>
            public void SetStrikeCount()
            {
                // Returns without touching either strike lamp if one of them is unassigned.
                if(s1ON == null || s2ON == null)
                {
                    return;
                }
                var strikeCount = 2;
                if(strikeCount == 2)
                {
                    s1ON.SetActive(true);
                    s2ON.SetActive(true);
                }
                else if(strikeCount == 1)
                {
                    s1ON.SetActive(true);
                    s2ON.SetActive(false);
                }
                else
                {
                    s1ON.SetActive(false);
                    s2ON.SetActive(false);
                }
            }

            /// <summary>
            /// ボールカウントをセット
            /// </summary>
            public void SetBallCount()
            {
                // Returns without touching any ball lamp if one of the three is unassigned.
                if(b1ON == null || b2ON == null || b3ON == null)
                {
                    return;
                }
                var ballCount = 3;
                if(ballCount == 3)
                {
                    b1ON.SetActive(true);
                    b2ON.SetActive(true);
                    b3ON.SetActive(true);
                }
                else if(ballCount == 2)
                {
                    b1ON.SetActive(true);
                    b2ON.SetActive(true);
                    b3ON.SetActive(false);
                }
                else if(ballCount == 1)
                {
                    b1ON.SetActive(true);
                    b2ON.SetActive(false);
                    b3ON.SetActive(false);
                }
                else
                {
                    b1ON.SetActive(false);
                    b2ON.SetActive(false);
                    b3ON.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shares its name with Minerel.Match.Data.BaseSituation, so Set takes the data type by
        /// its full name.
        /// </summary>
        [System.Serializable]
        public class BaseSituation
        {
            [SerializeField]
            GameObject first;
            [SerializeField]
            GameObject second;
            [SerializeField]
            GameObject third;

            /// <summary>
            /// ゲームシチュエーションの塁状況をセット
            /// </summary>
            public void Set(Minerel.Match.Data.BaseSituation situation)
            {
                // All three lamps must be assigned; if any is missing, none is updated and the
                // display keeps the previous runners.
                if(first == null || second == null || third == null)
                {
                    return;
                }
                // Each lamp mirrors one flag of the data object, so a base that is emptied
                // switches its lamp off as well as on.
                first.SetActive(situation.IsFirst);
                second.SetActive(situation.IsSecond);
                third.SetActive(situation.IsThird);
            }
        }

        public void SetActive(bool val)
        {
            gameObject.SetActive(val);
        }

        /// <summary>
        /// チームのセット
        /// </summary>
        public void SetTeam()
        {
            // Reads the shared match data; isBatFirst decides which row, top or bottom, holds the
            // player's team.
            var data = Context.GameData;
            isBatFirst = data.isBatFirst;
            // When the player bats first, the player's initial goes to the top row in blue and the
            // rival's to the bottom row in red; otherwise the player is bottom/blue and the rival
            // top/red. Only the two backgrounds of the chosen layout are switched on here.
            if(isBatFirst)
            {
                if(topTeamNameBlue != null)
                {
                    // Substring(0, 1) shows just the first character of the school name and throws
                    // ArgumentOutOfRangeException if the name is empty.
                    topTeamNameBlue.text = data.playerTeam.schoolName.Substring(0, 1);
                }
                if(bottomTeamNameRed != null)
                {
                    bottomTeamNameRed.text = data.rivalTeam.schoolName.Substring(0, 1);
                }
                // The two backgrounds are handled as a pair; if either is unassigned, neither is
                // shown.
                if(topTeamNameBgBlue != null
                    && bottomTeamNameBgRed != null)
                {
                    topTeamNameBgBlue.SetActive(true);
                    bottomTeamNameBgRed.SetActive(true);
                }
            }
            else
            {
                if(bottomTeamNameBlue != null)
                {
                    bottomTeamNameBlue.text = data.playerTeam.schoolName.Substring(0, 1);
                }
                if(topTeamNameRed != null)
                {
                    topTeamNameRed.text = data.rivalTeam.schoolName.Substring(0, 1);
                }

                if(topTeamNameBgRed != null
                    && bottomTeamNameBgBlue != null)
                {
                    topTeamNameBgRed.SetActive(true);
                    bottomTeamNameBgBlue.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 表か裏かをセット
        /// </summary>
        public void SetInning(Inning inning)
        {
            // Builds the caption from the inning number plus a top or bottom suffix, e.g. number 3
            // in the top half gives "3回オモテ" and in the bottom half "3回ウラ".
            var title = string.Empty;
            if(inning.IsTop)
            {
                title = inning.number.ToString() + "回オモテ";
            }
            else
            {
                title = inning.number.ToString() + "回ウラ";
            }

            if(inningTitle != null)
            {
                inningTitle.text = title;
            }
            else
            {
                Debug.LogError("inningTitle is null.");
            }

            // Exactly one lamp is lit: the top lamp while IsTop is true, the bottom lamp
            // otherwise.
            if(topActiveLamp != null && bottomActiveLamp != null)
            {
                // 点灯操作
                topActiveLamp.SetActive(inning.IsTop);
                bottomActiveLamp.SetActive(!inning.IsTop);
            }
            else
            {
                Debug.LogError("ActiveLamp is null.");
            }
        }

        /// <summary>
        /// 得点状況とアウトカウトと塁状況をセット
        /// </summary>
        public void SetGameSituation(GameSituation situation)
        {
            // The score comes from the match data, not from the situation argument: Item1 goes to
            // the top row and Item2 to the bottom row.
            var score = Context.GameData.GetTotalScore();
            if(topScore != null)
            {
                topScore.text = score.Item1.ToString();
            }
            else
            {
                Debug.LogError("topScore is null.");
            }
            if(bottomScore != null)
            {
                bottomScore.text = score.Item2.ToString();
            }
            else
            {
                Debug.LogError("bottomScore is null.");
            }
            // Each part is checked and updated on its own, so a missing reference is logged and
            // the parts after it still refresh.
            if(ballCount != null)
            {
                ballCount.Set(situation.outCount);
            }
            else
            {
                Debug.LogError("ballCount is null.");
            }
            if(baseSituation != null)
            {
                baseSituation.Set(situation.baseSituation);
            }
            else
            {
                Debug.LogError("baseSituation is null.");
            }
        }
    }
}
