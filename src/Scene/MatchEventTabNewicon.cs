/*
 * Shows the event tab's new badge when at least one event has no played match, and hides it
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class MatchEventTabNewicon : MonoBehaviour
    {
        public void SetActive(List<Minerel.Model.EventMatch> eventMatches)
        {
            this.gameObject.SetActive(IsNew(eventMatches));
        }

        /// <summary>
        /// プレイしていない試合が、1つでもあるかどうか
        /// </summary>
        private static bool IsNew(List<Minerel.Model.EventMatch> eventMatches)
        {
            var ret = false;
            if (null != eventMatches)
            {
                foreach (var eventMatch in eventMatches)
                {
                    if (null != eventMatch && null != eventMatch.matches)
                    {
                        // An event counts as new when every non-null match in it is unplayed,
                        // which includes an empty match list; null events and null match lists are
                        // ignored, and a null input list gives false.
                        var isNewMatch = true;
                        foreach (var match in eventMatch.matches)
                        {
                            if (null != match)
                            {
                                isNewMatch &= !match.isPlayed;
                            }
                        }
                        ret |= isNewMatch;
                    }
                }
            }
            return ret;
        }
    }
}
