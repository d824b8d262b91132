/*
 * Sets the character image of each SDCharaMotion in the serialized list from the id at the same
 * position. An unassigned or empty list only logs an error, and any motions beyond the last id are
 * left as they are.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Manager;
using System;

namespace Minerel.Match
{
    public class MatchResultCharacter : MonoBehaviour
    {
        /// <summary>
        ///  全身立ち絵のコンポーネントリスト
        /// </summary>
        [SerializeField]
        private List<SDCharaMotion> sdCharaMotionList;

        public void InitSdChara(List<int> characterProfileIds)
        {
            int count = 0;

            if (sdCharaMotionList == null || sdCharaMotionList.Count == 0)
            {
                Debug.LogError("sdCharaMotionList is null or empty");
                return;
            }

            foreach (SDCharaMotion sdCharaMotion in sdCharaMotionList)
            {
                // Stops when the ids run out. For example, 2 ids and 4 motions set only the first
                // 2 motions.
                if (count >= characterProfileIds.Count)
                {
                    break;
                }

                sdCharaMotion.SetImage(characterProfileIds[count]);
                count++;
            }
        }
    }
}
