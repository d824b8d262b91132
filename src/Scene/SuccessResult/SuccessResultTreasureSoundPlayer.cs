/*
 * Plays a sound effect chosen by treasure rank: Play finds the first inspector entry whose rank
 * equals TreasureRank and stays silent when none matches.
 */
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Scene.SuccessResult
{
    public class SuccessResultTreasureSoundPlayer : MonoBehaviour
    {
        [System.Serializable]
        public struct SeSet
        {
            public int treasureRank;
            public string seName;

        }

        [SerializeField]
        private SeSet[] seSets;

        public int TreasureRank { get; set; }

        public void Play()
        {
            var index = System.Array.FindIndex(seSets, s => s.treasureRank == TreasureRank);
            if (0 <= index)
            {
                AudioManager.I.PlaySe(seSets[index].seName);
            }
        }
    }
}
